/*
 * Plain data holder for an extension record: an enum kind plus issue id, version, user and date,
 * all kept as strings.
 */
using torneTec.SessionManager.Interfaces.Enums;

namespace torneTec.SessionManager
{
	internal class Extension
	{
		internal ExtensionKind Kind { get; set; }
		internal string IssueId { get; set; }
		internal string Version { get; set; }
		internal string User { get; set; }
		internal string Date { get; set; }
	}
}
