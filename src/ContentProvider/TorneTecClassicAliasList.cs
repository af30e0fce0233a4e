using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace torneTec.SessionManager.ContentProvider
{
  /// <summary>
  /// Handles the loading and searching of the alias ini list
  /// The ini list contains a replace list to replace the 'official' IDs by older IDs.
  /// </summary>
  internal static class TorneTecClassicAliasList
  {

    private static readonly Dictionary<string, string> AliasList;

    static TorneTecClassicAliasList()
    {
      AliasList = new Dictionary<string, string>();
      ReadAliasList();
    }


    private static void ReadAliasList()
    {
      try
      {
        // Splitting on '[' gives chunks like "Key]\r\nAlias=Value". Splitting each chunk on ']'
        // gives the key and the raw value.
        string[] lines = Regex.Split(Properties.Resources.Alias, @"\[");
        foreach (string line in lines)
        {
          String[] kv = Regex.Split(line, @"\]");
          if (kv.Length == 2 && kv[0].Length > 0)
          {
            String key = kv[0];
            String value = kv[1].Replace("\r\n", "").Replace("Alias=", "");
            // Add throws on a duplicate key. The catch below then stops reading, so later entries
            // are lost, but entries added before the duplicate remain.
            AliasList.Add(key, value);
          }
        }
      }
      catch (Exception e)
      {
        SessionManagerLogging.WriteErrorLogEntry("There is an error in the file 'Alias.ini' provided by SWS_INT:\n\n" + e.Message);
      }
    }
    
    /// <summary>
    /// Returns the input unchanged when it has no alias. A null argument throws in ContainsKey.
    /// </summary>
    internal static string GetAlias(string value)
    {
      string result = value;
      if (AliasList.ContainsKey(value))
      {
          result = AliasList[value];
      }
      return result;
    }

  }
}
