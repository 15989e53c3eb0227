using System.Collections.Generic;
using System.Reflection;

namespace DralaRex.Utility
{
    /// <summary>
    /// Settings shared by the whole program; the library's caller fills AssemblyList with the
    /// assemblies that hold its plugins.
    /// </summary>
    public class ApplicationSettings
    {
        private static readonly ApplicationSettings _instance = new ApplicationSettings();
        private Dictionary<string, Assembly> _assemblyList = new Dictionary<string, Assembly>();

        private ApplicationSettings()
        {
        }

        public static ApplicationSettings Instance
        {
            get { return _instance; }
        }

        public Dictionary<string, Assembly> AssemblyList
        {
            get { return _assemblyList; }
        }
    }
}
