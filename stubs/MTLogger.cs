// Stand-in for the outside PRIRONOR logging framework, which can't be had here: writes each
// message as one line with its time and level to standard error.
using System;

namespace PRIRONOR.Framework.LogManager
{
    public static class MTLogger
    {
        public static void WriteLog(string message, LogLevel logLevel)
        {
            Console.Error.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}", DateTime.Now, logLevel, message);
        }
    }
}
