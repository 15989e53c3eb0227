namespace DralaRex.Utility
{
    /// <summary>
    /// The parsed header of one upload, made by a header plugin.
    /// </summary>
    public interface IScaleHeaderStruct : IStruct
    {
    }
}
