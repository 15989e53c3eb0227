/*
 * Gives the tests a header plugin and a payload plugin for TestScale that record how they were
 * called, plus a list-backed database. TestScaleText carries both the header's four characters and
 * the payload text.
 */
using System.Collections.Generic;
using System.Text;
using DralaRex.ScaleManager.ProcessesData.ScaleData;
using DralaRex.ScaleManager.ProcessesData.ScaleHeader;
using DralaRex.SequenceNumberManager;
using DralaRex.Utility;

namespace DralaRex.ScaleManager.Tests
{
    /// <summary>
    /// The test's own plugins for a made-up scale type. An upload is 0x02, four header characters,
    /// then the payload; the reply is 0x02, the header characters, then the payload echoed.
    /// </summary>
    public class TestScaleText : IScaleHeaderStruct, IScaleDataStruct
    {
        public string Text;
    }

    public class TestDatabase : IDatabase
    {
        public List<string> Rows = new List<string>();
    }

    public class TestScaleHeader : AbstractProcessesScaleHeader
    {
        /// <summary>
        /// Static, so it holds the dataLength from the last SendData of any test.
        /// </summary>
        public static int LastDataLength;

        public TestScaleHeader()
        {
            _scaleType = "TestScale";
        }

        public override bool ProcessesData(byte[] data, ref ScaleInfo scaleInfo, out IStruct dataStruct, out byte[] outdata)
        {
            dataStruct = null;
            outdata = null;
            // Five bytes are the fewest that hold STX and a full header; on failure both outputs
            // stay null.
            if (data.Length < 5 || data[0] != 0x02)
            {
                return false;
            }
            dataStruct = new TestScaleText { Text = Encoding.ASCII.GetString(data, 1, 4) };
            // For STX followed by 123456789, the payload passed on is 56789.
            outdata = data[5..];
            return true;
        }

        public override bool SendData(IStruct dataStruct, int dataLength, out byte[] outdata)
        {
            LastDataLength = dataLength;
            outdata = Encoding.ASCII.GetBytes("\u0002" + ((TestScaleText)dataStruct).Text);
            return true;
        }
    }

    public class TestScaleData : AbstractProcessesScaleData
    {
        /// <summary>
        /// Counts every call from every test, so readers compare values taken before and after.
        /// </summary>
        public static int ProcessesDataCalls;

        public TestScaleData(IGenerateSequenceNumber sequenceNumberManager, IDatabase databaseManager)
            : base(sequenceNumberManager, databaseManager)
        {
            _scaleType = "TestScale";
        }

        public override bool ProcessesData(byte[] data, ref ScaleInfo scaleInfo, out IStruct dataStruct, out byte[] outdata)
        {
            ProcessesDataCalls++;
            dataStruct = new TestScaleText { Text = Encoding.ASCII.GetString(data) };
            outdata = data;
            // Any payload under two bytes fails, yet the call still counts and still sets its
            // outputs.
            return data.Length >= 2;
        }

        public override bool SendData(IStruct dataStruct, int dataLength, out byte[] outdata)
        {
            outdata = Encoding.ASCII.GetBytes(((TestScaleText)dataStruct).Text);
            return true;
        }

        public override string GenerateSequenceNumber(IScaleDataStruct scaleData, ScaleInfo scaleInfo)
        {
            // Ignores the sequence generator, so the manager may be built with null; ScaleID 7 and
            // 56789 give 7-56789.
            return scaleInfo.ScaleID + "-" + ((TestScaleText)scaleData).Text;
        }

        public override bool InsertData(IStruct recvData, string sequenceNumber, ScaleInfo scaleInfo, ref string display)
        {
            // The manager hands over the whole upload as a DataStruct holding the parsed payload
            // and its hash.
            DataStruct upload = (DataStruct)recvData;
            // The line goes both into display and, as a row, into the TestDatabase.
            display = sequenceNumber + " " + scaleInfo.ScaleName + " " + ((TestScaleText)upload.ScaleDataStruct).Text + " " + upload.Hash;
            ((TestDatabase)_databaseManager).Rows.Add(display);
            return true;
        }
    }
}
