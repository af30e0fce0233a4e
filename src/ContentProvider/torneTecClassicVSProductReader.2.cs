using System;
using System.Text.RegularExpressions;

namespace torneTec.SessionManager.ContentProvider
{
	/// <summary>
	/// Reads the data of a classic torneTec installation registered within torneTec Release.
	/// Identified by 'Vs_*' section types e.g. "Vs_Common", "Vs_Rti", etc.
	/// </summary>
	class torneTecClassicVSProductReader
	{
		public torneTecClassicVSProductReader(string section)
		{
			Date	= string.Empty;
			Name	= string.Empty;
			Os		= string.Empty;
			User	= string.Empty;
			Version = string.Empty;

			//Determine the position of the 'Name'
			//Because the IniInterface export is not thought of an export
			//but rather of a file representation.
			int posStart = section.IndexOf("Name");
			//and the ENDBLOCK. ( therefore, it is slow, undefined,
			//can break on changes, and is not meant to be parsed systematically )
			int posEnd = section.IndexOf("ENDBLOCK");

			// If "Name" or "ENDBLOCK" is missing, or "ENDBLOCK" comes first, Substring throws out
			// of the constructor.
			string scope = section.Substring(posStart, posEnd - posStart);
			string[] splitted = Regex.Split(scope, "\r\n");
			foreach (string line in splitted)
			{
				// Lines whose value contains '=' split into more than two parts and are ignored.
				string[] property = line.Split('=');
				if (property.Length == 2)
				{
					string leftSide = property[0].Trim().ToLower();
					// Quotes are stripped after trimming, so name = "Foo" yields Foo.
					string rightSide = property[1].Trim().Trim('\"');
					switch (leftSide)
					{
						case "name": Name = rightSide; break;
						case "version": Version = rightSide; break;
						case "date": Date = rightSide; break;
						case "os": Os = rightSide; break;
						case "user": User = rightSide; break;
					}
				}
			}
		}

		string ExtractValue(string productInfoPart)
		{
			// Assumes the form key = "value": skips '=', a space and the opening quote, and drops
			// the closing quote.
			return productInfoPart.Substring(productInfoPart.IndexOf('=') + 3, productInfoPart.Length - productInfoPart.IndexOf('=') - 4);
		}

		public string Name { get; private set; }
		public string Version { get; private set; }
		public string Date { get; private set; }
		public string Os { get; private set; }
		public string User { get; private set; }

	}
}
