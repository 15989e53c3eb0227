/*
 * Runs the library end to end as its caller would. It resets and fills the scale registry, checks
 * a conflicting scale, saves, and reads one scale back. It then registers the ExampleScale plugins
 * and passes two uploads from that scale through ScaleManager, printing each step's result.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using DralaRex.Utility;

namespace DralaRex.ScaleManager.Example
{
    /// <summary>
    /// Plays the library's caller: keeps a registry of scales, then hands its own plugins,
    /// sequence numbers and database to a ScaleManager and runs two uploads through it.
    /// </summary>
    class Program
    {
        static void Main()
        {
            #region 衡器登记
            // Start from the seed on every run.
            File.Delete(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "ScaleInfo.xml"));
            ScaleInfoManager registry = new ScaleInfoManager();
            Console.WriteLine("List: " + registry.List());
            // Deli and Bakery share store 1 but have different IPs, MACs and numbers.
            registry.Add(new ScaleInfo { Id = "deli", ScaleID = 1, ScaleIP = "192.168.1.21", ScaleMac = "00-0A-1B-2C-3D-4E", ScaleName = "Deli", ScaleType = "ExampleScale", StoreID = 1 });
            registry.Add(new ScaleInfo { Id = "bakery", ScaleID = 2, ScaleIP = "192.168.1.22", ScaleMac = "00-0A-1B-2C-3D-4F", ScaleName = "Bakery", ScaleType = "ExampleScale", StoreID = 1 });
            // Fish shares Deli's IP and store, which the tests show CheckScaleIP rejects; it is
            // only checked, never added.
            ScaleInfo third = new ScaleInfo { Id = "fish", ScaleID = 3, ScaleIP = "192.168.1.21", ScaleMac = "00-0A-1B-2C-3D-50", ScaleName = "Fish", ScaleType = "ExampleScale", StoreID = 1 };
            Console.WriteLine("CheckScaleIP(fish): " + registry.CheckScaleIP(third));
            Console.WriteLine("CheckScaleMac(fish): " + registry.CheckScaleMac(third));
            Console.WriteLine("CheckScaleNo(fish): " + registry.CheckScaleNo(third));
            Console.WriteLine("Save: " + registry.Save());
            // The Deli row drives both uploads below, and its ScaleType names the plugins to use.
            ScaleInfo scale = registry.GetCurrentScaleInfo("deli");
            Console.WriteLine("GetCurrentScaleInfo(deli): {0} #{1} {2} {3} {4} store {5}", scale.ScaleName, scale.ScaleID, scale.ScaleIP, scale.ScaleMac, scale.ScaleType, scale.StoreID);
            #endregion

            #region 处理衡器数据
            // Registers this assembly, which holds the ExampleScale plugins, before the manager is
            // created, in the same order the tests use.
            ApplicationSettings.Instance.AssemblyList["example"] = typeof(Program).Assembly;
            ExampleDatabase database = new ExampleDatabase();
            ScaleManager manager = new ScaleManager(new ExampleSequence(), database);
            // Each upload is STX, the command WT, then PLU and grams.
            foreach (string upload in new[] { "\u0002WT1001,1250", "\u0002WT2002,480" })
            {
                // For each upload the steps run in this order: parse, number, store, reply. Each
                // later step works on what ProcessesRecvData parsed.
                Console.WriteLine("ProcessesRecvData: " + manager.ProcessesRecvData(Encoding.ASCII.GetBytes(upload), MTUtility.TransMode.Tcp, ref scale));
                // The shared ExampleSequence gives S1-0001 for the first upload and S1-0002 for
                // the second.
                string sequenceNumber = manager.GenerateSequenceNumber(scale);
                Console.WriteLine("GenerateSequenceNumber: " + sequenceNumber);
                string display = null;
                Console.WriteLine("InsertData: {0}, {1}", manager.InsertData(scale, sequenceNumber, ref display), display);
                // A 64-byte buffer; GetSendData sets sendCount to the number of bytes it used, and
                // only those are printed.
                byte[] sendData = new byte[64];
                int sendCount = 0;
                Console.WriteLine("GetSendData: {0}, {1}", manager.GetSendData(MTUtility.TransMode.Tcp, scale, ref sendData, ref sendCount), BitConverter.ToString(sendData, 0, sendCount));
            }
            // Two if both InsertData calls stored their row.
            Console.WriteLine("Rows in the database: " + database.Rows.Count);
            #endregion
        }
    }
}
