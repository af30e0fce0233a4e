/*
 * Collects installation sets from one or more session managers into a single list, then prints
 * each set as an indented tree of its extensions, products and product extensions. It ends with
 * the log file path. Each manager comes from the factory and is initialized before its
 * InstallationSets are read.
 */
using System;
using System.Collections.Generic;
using torneTec.SessionManager;
using torneTec.SessionManager.Interfaces;

namespace SessionManagerExample
{
    /// <summary>
    /// Lists the installation sets at the installation roots given as arguments (one session
    /// manager each), or those of the whole machine when no root is given.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            // Sets from every manager are appended here, and nothing removes duplicates, so a root
            // given twice is listed twice.
            List<IInstallationSet> sets = new List<IInstallationSet>();
            if (args.Length == 0)
            {
                // This branch runs only with no arguments; any argument switches to one restricted
                // manager per root instead.
                ISessionManager sessionManager = SessionManagerFactory.CreateInstance();
                sessionManager.Initialize();
                sets.AddRange(sessionManager.InstallationSets);
            }

            foreach (string root in args)
            {
                ISessionManager sessionManager = SessionManagerFactory.CreateInstance();
                // Each root gets its own manager and its own RestrictedInitialize call.
                sessionManager.RestrictedInitialize(root);
                sets.AddRange(sessionManager.InstallationSets);
            }

            if (sets.Count == 0)
            {
                // Execution continues after this message, so the log file path below is still
                // printed.
                Console.WriteLine("No installation sets found.");
            }

            foreach (IInstallationSet set in sets)
            {
                Console.WriteLine($"{set.DisplayName} ({set.GUID})");
                Console.WriteLine($"  Kind: {set.Type}, Version: {set.Version}, Active: {set.IsActive}, Root: {set.RootDirectory}");
                foreach (IInstallationSetExtension extension in set.InstallationSetExtensions)
                {
                    Console.WriteLine($"  Extension: {extension.Kind} {extension.Version} ({extension.IssueId})");
                }

                foreach (IProduct product in set.Products)
                {
                    Console.WriteLine($"  Product: {product.DisplayName} ({product.UniqueName}) {product.Version}");
                    // Product extensions are indented four spaces, one level below their product.
                    foreach (IProductExtension extension in product.ProductExtensions)
                    {
                        Console.WriteLine($"    Extension: {extension.Kind} {extension.Version} ({extension.IssueId})");
                    }
                }
            }

            // The logger is reached through its static Instance rather than through any manager,
            // so one path is printed however many managers ran.
            Console.WriteLine($"Log file: {torneTec.SessionManager.Logging.Logger.Instance.LogFilePath}");
        }
    }
}
