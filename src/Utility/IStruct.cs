namespace DralaRex.Utility
{
    /// <summary>
    /// What a plugin hands out from ProcessesData; DataStruct holds one whole upload.
    /// </summary>
    public interface IStruct
    {
    }
}
