namespace DralaRex.Utility
{
    /// <summary>
    /// The database of the library's caller, handed on to the payload plugins.
    /// </summary>
    public interface IDatabase
    {
    }
}
