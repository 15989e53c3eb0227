namespace DralaRex.Utility
{
    /// <summary>
    /// The parsed payload of one upload, made by a payload plugin.
    /// </summary>
    public interface IScaleDataStruct : IStruct
    {
    }
}
