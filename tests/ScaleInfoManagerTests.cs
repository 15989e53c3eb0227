/*
 * Tests the scale registry's file round trip and its uniqueness checks. Each test starts from a
 * deleted ScaleInfo.xml, so a fresh manager sees no rows.
 */
using System.IO;
using System.Reflection;
using DralaRex.Utility;
using Xunit;

namespace DralaRex.ScaleManager.Tests
{
    /// <summary>
    /// Both tests use ScaleInfo.xml beside the entry assembly; being in one class, they never run
    /// at the same time.
    /// </summary>
    public class ScaleInfoManagerTests
    {
        public ScaleInfoManagerTests()
        {
            // xUnit builds a new class instance for each test, so this delete runs before every
            // one.
            File.Delete(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "ScaleInfo.xml"));
        }

        [Fact]
        public void RegistryIsSeededSavedReadBackModifiedAndDeleted()
        {
            ScaleInfoManager manager = new ScaleInfoManager();
            // On a fresh file List succeeds and leaves the table empty.
            Assert.True(manager.List());
            Assert.Equal(0, manager.Table.Rows.Count);
            // Only a sets SaveChangePriceFlow, so the read-back checks both the true value and the
            // false default.
            manager.Add(new ScaleInfo { Id = "a", ScaleID = 1, ScaleIP = "192.168.1.21", ScaleMac = "00-0A-1B-2C-3D-4E", ScaleName = "Deli", ScaleType = "TestScale", StoreID = 5, SaveChangePriceFlow = true });
            manager.Add(new ScaleInfo { Id = "b", ScaleID = 2, ScaleIP = "192.168.1.22", ScaleMac = "00-0A-1B-2C-3D-4F", ScaleName = "Bakery", ScaleType = "TestScale", StoreID = 5 });
            Assert.True(manager.Save());

            // A second manager reads what Save wrote, which shows the rows reached the file and
            // did not just stay in memory.
            ScaleInfoManager reread = new ScaleInfoManager();
            Assert.True(reread.List());
            Assert.Equal(2, reread.Table.Rows.Count);
            ScaleInfo a = reread.GetCurrentScaleInfo("a");
            Assert.Equal("a", a.Id);
            Assert.Equal(1, a.ScaleID);
            Assert.Equal("192.168.1.21", a.ScaleIP);
            Assert.Equal("00-0A-1B-2C-3D-4E", a.ScaleMac);
            Assert.Equal("Deli", a.ScaleName);
            Assert.Equal("TestScale", a.ScaleType);
            Assert.Equal(5, a.StoreID);
            Assert.True(a.SaveChangePriceFlow);
            Assert.False(reread.GetCurrentScaleInfo("b").SaveChangePriceFlow);

            a.ScaleName = "Butcher";
            Assert.True(reread.Modify(a));
            // Delete needs only the Id, the row key.
            Assert.True(reread.Delete(new ScaleInfo { Id = "b" }));
            Assert.True(reread.Save());

            // A third manager confirms that Modify and Delete both reached the file: one row is
            // left, renamed Butcher.
            ScaleInfoManager third = new ScaleInfoManager();
            Assert.True(third.List());
            Assert.Equal(1, third.Table.Rows.Count);
            Assert.Equal("Butcher", third.GetCurrentScaleInfo("a").ScaleName);
        }

        [Fact]
        public void ChecksKeepIpAndMacUniqueInAStoreAndTheNumberEverywhere()
        {
            ScaleInfoManager manager = new ScaleInfoManager();
            Assert.True(manager.List());
            // The MAC holds a single quote, so the checks must match it as plain text.
            manager.Add(new ScaleInfo { Id = "a", ScaleID = 1, ScaleIP = "192.168.1.21", ScaleMac = "O'Neil", ScaleName = "Deli", ScaleType = "TestScale", StoreID = 5 });

            // Other has a new Id but repeats a's number, IP, MAC and store.
            ScaleInfo other = new ScaleInfo { Id = "b", ScaleID = 1, ScaleIP = "192.168.1.21", ScaleMac = "O'Neil", StoreID = 5 };
            Assert.False(manager.CheckScaleIP(other));
            Assert.False(manager.CheckScaleMac(other));

            // In store 6 the IP and MAC no longer clash, but number 1 still does, since numbers
            // are checked across stores.
            other.StoreID = 6;
            Assert.True(manager.CheckScaleIP(other));
            Assert.True(manager.CheckScaleMac(other));
            Assert.False(manager.CheckScaleNo(other));

            // A row checked against itself passes all three checks, so editing a scale does not
            // clash with its own entry.
            ScaleInfo own = manager.GetCurrentScaleInfo("a");
            Assert.True(manager.CheckScaleIP(own));
            Assert.True(manager.CheckScaleMac(own));
            Assert.True(manager.CheckScaleNo(own));
        }
    }
}
