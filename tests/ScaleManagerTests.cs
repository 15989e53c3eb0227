/*
 * Drives ScaleManager through the test plugins. One test follows an upload from parsing to reply;
 * the other covers plugin lookup and how parsing fails.
 */
using System.Linq;
using System.Text;
using DralaRex.Utility;
using Xunit;

namespace DralaRex.ScaleManager.Tests
{
    public class ScaleManagerTests
    {
        private static ScaleManager NewScaleManager(TestDatabase database)
        {
            // Registers the assembly holding the TestScale plugins before the manager is built.
            // TestScaleData never uses the sequence generator, so null is passed for it.
            ApplicationSettings.Instance.AssemblyList["tests"] = typeof(TestScaleHeader).Assembly;
            return new ScaleManager(null, database);
        }

        [Fact]
        public void UploadReachesThePluginsAndTheReplyEndsWithItsCrc()
        {
            TestDatabase database = new TestDatabase();
            ScaleManager manager = NewScaleManager(database);
            ScaleInfo scale = new ScaleInfo { Id = "a", ScaleID = 7, ScaleName = "Deli", ScaleType = "TestScale" };
            // The header plugin takes 1234 after the STX and hands 56789 to the payload plugin.
            Assert.True(manager.ProcessesRecvData(Encoding.ASCII.GetBytes("\u0002123456789"), MTUtility.TransMode.Tcp, ref scale));

            string sequenceNumber = manager.GenerateSequenceNumber(scale);
            // ScaleID 7, a dash, then the payload text.
            Assert.Equal("7-56789", sequenceNumber);
            string display = null;
            Assert.True(manager.InsertData(scale, sequenceNumber, ref display));
            Assert.Equal("7-56789 Deli 56789 3839", display);
            Assert.Equal(new[] { display }, database.Rows);

            byte[] sendData = new byte[32];
            int sendCount = 0;
            Assert.True(manager.GetSendData(MTUtility.TransMode.Tcp, scale, ref sendData, ref sendCount));
            Assert.Equal(5, TestScaleHeader.LastDataLength);
            // 1 STX byte, 4 header bytes, 5 payload bytes and 2 CRC bytes make 12; 5 is the
            // payload reply length passed to the header plugin.
            Assert.Equal(12, sendCount);
            // The last two bytes, 0x31 0xC3, are the CRC-16/XMODEM check value of the nine digits
            // after STX, high byte first.
            Assert.Equal(Encoding.ASCII.GetBytes("\u0002123456789").Concat(new byte[] { 0x31, 0xC3 }), sendData.Take(sendCount));
        }

        [Fact]
        public void ProcessesRecvDataFindsThePluginsInAnyCaseAndFailsWithEitherPlugin()
        {
            ScaleManager manager = NewScaleManager(new TestDatabase());
            ScaleInfo scale = new ScaleInfo { ScaleType = "TESTSCALE" };
            Assert.True(manager.ProcessesRecvData(Encoding.ASCII.GetBytes("\u0002123456789"), MTUtility.TransMode.Tcp, ref scale));

            // The counter is static, so the test compares against its current value, not zero.
            int calls = TestScaleData.ProcessesDataCalls;
            // Without STX the header plugin fails and the payload plugin is never called.
            Assert.False(manager.ProcessesRecvData(Encoding.ASCII.GetBytes("123456789"), MTUtility.TransMode.Tcp, ref scale));
            Assert.Equal(calls, TestScaleData.ProcessesDataCalls);

            // The header passes but leaves a one-byte payload, which the payload plugin rejects
            // after one call.
            Assert.False(manager.ProcessesRecvData(Encoding.ASCII.GetBytes("\u000212345"), MTUtility.TransMode.Tcp, ref scale));
            Assert.Equal(calls + 1, TestScaleData.ProcessesDataCalls);
        }
    }
}
