using System;
using System.IO;
using System.Reflection;

namespace torneTec.SessionManager.Misc
{
    /// <summary>
    /// Probes a directory for an assembly that the runtime failed to load.
    /// </summary>
    internal static class AssemblyResolve
    {
        /// <summary>
        /// Loads the requested assembly from the directory when a file of its name exists there;
        /// otherwise returns null, so other resolvers or the normal load failure take over.
        /// </summary>
        internal static Assembly ResolveInDirectory(string directory, ResolveEventArgs args)
        {
            string path = Path.Combine(directory, new AssemblyName(args.Name).Name + ".dll");
            return File.Exists(path) ? Assembly.LoadFrom(path) : null;
        }
    }
}
