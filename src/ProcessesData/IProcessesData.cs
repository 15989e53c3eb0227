using DralaRex.Utility;

namespace DralaRex.ScaleManager.ProcessesData
{
    /// <summary>
    /// What header and payload plugins share: parse their part of an upload and build their part
    /// of the reply.
    /// </summary>
    public interface IProcessesData
    {
        bool ProcessesData(byte[] data, ref ScaleInfo scaleInfo, out IStruct dataStruct, out byte[] outdata);
        bool SendData(IStruct dataStruct, int dataLength, out byte[] outdata);
    }
}
