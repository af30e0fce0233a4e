using System.Xml.Linq;

namespace torneTec.SessionManager
{
    internal static class XmlLinqExtensions
    {
		/// <summary>
		/// Returned XAttribute.Value when XAttribute exists. Otherwise an empty string is returned.
		/// </summary>
		/// <param name="element"></param>
		/// <param name="attributeName"></param>
		/// <returns></returns>
		internal static string OptionalAttribute(XElement element, string attributeName)
		{
			// A missing attribute yields an empty string, never null, so callers cannot tell
			// absent from present but empty.
			XAttribute foundAttribute = element.Attribute(attributeName);

			if (foundAttribute != null)
				return foundAttribute.Value;
			else
				return string.Empty;
		}

		/// <summary>
		/// Returns XAttribute.Value when XAttribute exists and is an integer value.
		/// Or the default value <see param=defaultValue/> if the did not exist.
		/// </summary>
		/// <param name="element"></param>
		/// <param name="attributeName"></param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		internal static int OptionalIntAttribute(XElement element, string attributeName, int defaultValue)
		{
			int intAttribute = defaultValue;
			XAttribute foundAttribute = element.Attribute(attributeName);

			// A present attribute is always parsed; a non-numeric or out-of-range value throws
			// instead of falling back to the default.
			if (foundAttribute != null)
				intAttribute = int.Parse(foundAttribute.Value);

			return intAttribute;
		}
    }
}
