/*
 * Plugs a made-up scale type into the library with a header plugin and a payload plugin, both
 * reporting the type ExampleScale, plus the sequence generator and database that the caller hands
 * to the payload plugin. On upload the header plugin checks for STX, reads the command and passes
 * on the rest. The payload plugin then parses that rest, numbers it and stores a display line. On
 * reply the two plugins write their own parts.
 */
using System.Collections.Generic;
using System.Text;
using DralaRex.ScaleManager.ProcessesData.ScaleData;
using DralaRex.ScaleManager.ProcessesData.ScaleHeader;
using DralaRex.SequenceNumberManager;
using DralaRex.Utility;

namespace DralaRex.ScaleManager.Example
{
    // What the library's caller provides, for a made-up scale type "ExampleScale". An upload is
    // STX, a two-letter command, then "PLU,grams"; the reply is STX, the command, the payload's
    // length in two digits, then "OK" and the PLU.

    public class ExampleHeader : IScaleHeaderStruct
    {
        public string Command;
    }

    public class ExampleWeighing : IScaleDataStruct
    {
        public string Plu;
        public int Grams;
    }

    public class ExampleSequence : IGenerateSequenceNumber
    {
        /// <summary>
        /// Counts per instance from zero, so the numbers rise across uploads only when one instance
        /// serves them all.
        /// </summary>
        private int _last;

        public string Next(int storeID)
        {
            _last++;
            // For store 1 the first call gives S1-0001; past 9999 the counter simply prints five
            // digits.
            return string.Format("S{0}-{1:0000}", storeID, _last);
        }
    }

    public class ExampleDatabase : IDatabase
    {
        public List<string> Rows = new List<string>();
    }

    public class ExampleScaleHeader : AbstractProcessesScaleHeader
    {
        public ExampleScaleHeader()
        {
            _scaleType = "ExampleScale";
        }

        public override bool ProcessesData(byte[] data, ref ScaleInfo scaleInfo, out IStruct dataStruct, out byte[] outdata)
        {
            // Bytes 1 and 2 are the command, such as WT. Everything after byte 2 is handed on as
            // the payload.
            dataStruct = new ExampleHeader { Command = Encoding.ASCII.GetString(data, 1, 2) };
            outdata = data[3..];
            // Success rests only on the first byte being STX.
            return data[0] == 0x02;
        }

        public override bool SendData(IStruct dataStruct, int dataLength, out byte[] outdata)
        {
            // With command WT and dataLength 6 this gives STX then WT06; a length of 100 or more
            // prints three digits.
            outdata = Encoding.ASCII.GetBytes("\u0002" + ((ExampleHeader)dataStruct).Command + dataLength.ToString("00"));
            return true;
        }
    }

    public class ExampleScaleData : AbstractProcessesScaleData
    {
        public ExampleScaleData(IGenerateSequenceNumber sequenceNumberManager, IDatabase databaseManager)
            : base(sequenceNumberManager, databaseManager)
        {
            _scaleType = "ExampleScale";
        }

        public override bool ProcessesData(byte[] data, ref ScaleInfo scaleInfo, out IStruct dataStruct, out byte[] outdata)
        {
            string[] fields = Encoding.ASCII.GetString(data).Split(',');
            // For 1001,1250 this gives PLU 1001 and 1250 grams. Fields past the second are
            // ignored, and a missing or non-numeric second field makes int.Parse throw.
            dataStruct = new ExampleWeighing { Plu = fields[0], Grams = int.Parse(fields[1]) };
            outdata = data;
            return true;
        }

        public override bool SendData(IStruct dataStruct, int dataLength, out byte[] outdata)
        {
            outdata = Encoding.ASCII.GetBytes("OK" + ((ExampleWeighing)dataStruct).Plu);
            return true;
        }

        public override string GenerateSequenceNumber(IScaleDataStruct scaleData, ScaleInfo scaleInfo)
        {
            // The cast needs the generator handed to the constructor to be an ExampleSequence.
            return ((ExampleSequence)_sequenceNumberManager).Next(scaleInfo.StoreID);
        }

        public override bool InsertData(IStruct recvData, string sequenceNumber, ScaleInfo scaleInfo, ref string display)
        {
            // The whole upload arrives as a DataStruct, whose ScaleDataStruct is the
            // ExampleWeighing made by ProcessesData above.
            DataStruct upload = (DataStruct)recvData;
            ExampleWeighing weighing = (ExampleWeighing)upload.ScaleDataStruct;
            // The same line is returned through display and stored as the database row.
            display = string.Format("{0} {1}: PLU {2}, {3} g, hash {4}", sequenceNumber, scaleInfo.ScaleName, weighing.Plu, weighing.Grams, upload.Hash);
            ((ExampleDatabase)_databaseManager).Rows.Add(display);
            return true;
        }
    }
}
