/*
 * Two string helpers: a Contains overload that takes a StringComparison, and PathEquals.
 * PathEquals compares two paths after trimming trailing separators and, where possible, expanding
 * them to full paths. It logs any exception and returns false instead of throwing.
 */
using torneTec.Common.Matlab.Implementation;
using torneTec.SessionManager;
using System;

namespace torneTec.Common.Matlab.Implementation {
	public static class StringExtensions {
		public static bool Contains(this String source, string toCheck, StringComparison comp) {
			// Throws on a null source or toCheck; an empty toCheck always matches, because IndexOf
			// returns 0.
			return source.IndexOf(toCheck, comp) >= 0;
		}

		public static bool PathEquals(this string firstPath, string secondPath, StringComparison comp = StringComparison.OrdinalIgnoreCase) {
			try {
				// Trimming lets C:\Data\ and C:\Data compare equal; a null argument throws here
				// and ends in the outer catch with false.
				var properPath1 = firstPath.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
				var properPath2 = secondPath.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);

				try {
					// If expansion fails, the trimmed text is kept, so a relative and an absolute
					// form of one folder may then compare unequal.
					properPath1 = System.IO.Path.GetFullPath(properPath1);
				} catch (Exception ex) {
					SessionManagerLogging.WriteExceptionLogEntry(typeof(StringExtensions), true, ex, nameof(PathEquals));
				}

				try {
					properPath2 = System.IO.Path.GetFullPath(properPath2);
				} catch (Exception ex) {
					SessionManagerLogging.WriteExceptionLogEntry(typeof(StringExtensions), true, ex, nameof(PathEquals));
				}

				return properPath1.Equals(properPath2, comp);
			} catch (Exception ex) {
				SessionManagerLogging.WriteExceptionLogEntry(typeof(StringExtensions), true, ex, nameof(PathEquals));
			}

			return false;
		}
	}
}
