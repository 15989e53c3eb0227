namespace DralaRex.ScaleManager.ProcessesData.ScaleHeader
{
    /// <summary>
    /// Marks header plugins.
    /// </summary>
    public interface IProcessesScaleHeader
    {
    }
}
