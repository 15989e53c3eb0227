using DralaRex.Utility;

namespace DralaRex.ScaleManager.ProcessesData.ScaleData
{
    /// <summary>
    /// What only payload plugins do: number an upload and write it to the database.
    /// </summary>
    public interface IProcessesScaleData
    {
        string GenerateSequenceNumber(IScaleDataStruct scaleData, ScaleInfo scaleInfo);
        bool InsertData(IStruct recvData, string sequenceNumber, ScaleInfo scaleInfo, ref string display);
    }
}
