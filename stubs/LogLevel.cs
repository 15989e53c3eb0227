// Stand-in for the outside PRIRONOR logging framework, which can't be had here: only what this
// library calls.
namespace PRIRONOR.Framework.LogManager
{
    public enum LogLevel
    {
        Information
    }
}
