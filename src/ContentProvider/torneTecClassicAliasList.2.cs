using torneTec.SessionManager.Properties;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace torneTec.SessionManager.ContentProvider
{
    /// <summary>
    /// Handles the loading and searching of the alias ini list
    /// The ini list contains a replace list to replace the 'official' IDs by older IDs.
    /// </summary>
    internal static class torneTecClassicAliasList
    {
        private static Dictionary<string, string> aliasList;

        /// <summary>
        /// Runs once on first use; a broken resource leaves the list partly filled or empty, and
        /// lookups then return their input unchanged.
        /// </summary>
        static torneTecClassicAliasList()
        {
            aliasList = new Dictionary<string, string>();
            ReadAliasList();
        }

        /// <summary>
        /// Loads the aliases.
        /// </summary>
        private static void ReadAliasList()
        {
            try
            {
                var alias = Resources.Alias;
                // Splitting on '[' turns "[Id]\r\nAlias=Old" into one chunk per section, the text
                // before the first '[' being a chunk without ']'.
                var aliases = Regex.Split(alias, @"\[");
                foreach(var aliasLine in aliases)
                {
                    var aliasParts = Regex.Split(aliasLine, @"\]");
                    // Chunks without exactly one ']' or with an empty key are skipped.
                    if (aliasParts.Length == 2 && aliasParts[0].Length > 0)
                    {
                        // adding Key=Alias
                        aliasList.Add(aliasParts[0], aliasParts[1].Replace("\r\n","").Replace("Alias=",""));
                    }
                }
            }
            catch(Exception e)
            {
                SessionManagerLogging.WriteErrorLogEntry("There is an error in the file 'Alias.ini' provided by SWS_INT:\n\n" + e.Message);
            }
        }

        internal static string GetAlias(string value)
        {
            // Unknown IDs map to themselves.
            string alias = value;
            if (aliasList.ContainsKey(value))
            {
                alias = aliasList[value];
            }
            return alias;
        }
    }
}
