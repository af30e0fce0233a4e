using System.Text.RegularExpressions;

namespace torneTec.SessionManager.ContentProvider
{
  // This class reads one section of a product description, i.e. the product
  // definitions for one product.
  /// <summary>
  /// Reads the data of a classic torneTec installation registered within torneTec Release.
  /// Identified by 'Vs_*' section types e.g. "Vs_Common", "Vs_Rti", etc.
  /// </summary>
  internal class TorneTecClassicVsProductReader
  {
    /// <summary>
    /// Reads only the text from the first "Name" up to "ENDBLOCK". The section must contain both,
    /// with Name first, or Substring throws. Lines are split on CRLF only.
    /// </summary>
    internal TorneTecClassicVsProductReader(string section)
    {
      Date = string.Empty;
      Name = string.Empty;
      Os = string.Empty;
      User = string.Empty;
      Version = string.Empty;
      int nameStart = section.IndexOf("Name");
      int nameEnd = section.IndexOf("ENDBLOCK");
      string[] lines = Regex.Split(section.Substring(nameStart, nameEnd - nameStart), "\r\n");
      foreach (string line in lines)
      {
        // Lines with no '=' or with more than one '=' are ignored. Keys are matched without regard
        // to case, and surrounding double quotes are removed from values.
        string[] pair = line.Split(new char[] { '=' });
        if (pair.Length == 2)
        {
          var name = pair[0].Trim().ToLower();
          var value = pair[1].Trim().Trim(new char[] { '"' });
          switch (name)
          {
            case "name":
              Name = value;
              break;
            case "version":
              Version = value;
              break;
            case "date":
              Date = value;
              break;
            case "os":
              Os = value;
              break;
            case "user":
              User = value;
              break;
          }
        }
      }
    }

    private string ExtractValue(string productInfoPart)
    {
      // Assumes the form key = "value": skips '=', a space and the opening quote, and drops
      // the closing quote.
      return productInfoPart.Substring(productInfoPart.IndexOf('=') + 3, productInfoPart.Length - productInfoPart.IndexOf('=') - 4);
    }

    internal string Name { get; private set; }
    internal string Version { get; private set; }
    internal string Date { get; private set; }
    internal string Os { get; private set; }
    internal string User { get; private set; }
  }
}
