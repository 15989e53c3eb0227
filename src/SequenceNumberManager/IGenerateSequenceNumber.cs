namespace DralaRex.SequenceNumberManager
{
    /// <summary>
    /// The sequence number generator of the library's caller, handed on to the payload plugins.
    /// </summary>
    public interface IGenerateSequenceNumber
    {
    }
}
