/*
 * Keeps two lists of event sinks, one for each interface family, with each entry holding the file
 * extension as registered. Registration is reachable only through the two explicit interface
 * implementations. The lookups are internal and return a copied list of the sinks whose extension
 * matches without regard to case. One shared Instance serves the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace torneTec.SessionManager.Services
{
    /// <summary>
    /// Process-wide list of the clients that are told about decrypted and removed files, each
    /// registered for one file extension such as ".txt".
    /// </summary>
    internal class EncryptionHandlerRegistrar : Interfaces.Services.IEncryptionHandlerRegistrar, SessionManagerInterfaces.Services.IEncryptionHandlerRegistrar
    {
        /// <summary>
        /// Lists rather than dictionaries: one extension may have several sinks, and registering
        /// the same sink twice keeps both entries, so it is returned twice.
        /// </summary>
        private readonly List<KeyValuePair<string, Interfaces.IEncryptionEvents>> sinks = new List<KeyValuePair<string, Interfaces.IEncryptionEvents>>();
        private readonly List<KeyValuePair<string, SessionManagerInterfaces.IEncryptionEvents>> legacySinks = new List<KeyValuePair<string, SessionManagerInterfaces.IEncryptionEvents>>();

        internal static EncryptionHandlerRegistrar Instance { get; } = new EncryptionHandlerRegistrar();

        /// <summary>
        /// Extensions are compared without regard to case, including the leading dot.
        /// </summary>
        internal IEnumerable<Interfaces.IEncryptionEvents> GetSinksForExtension(string extension)
        {
            lock (this.sinks)
            {
                // ToList runs inside the lock, so the caller gets a copy it can enumerate while
                // other threads register.
                return this.sinks.Where(s => string.Equals(s.Key, extension, StringComparison.OrdinalIgnoreCase)).Select(s => s.Value).ToList();
            }
        }

        internal IEnumerable<SessionManagerInterfaces.IEncryptionEvents> GetLegacySinksForExtension(string extension)
        {
            lock (this.legacySinks)
            {
                return this.legacySinks.Where(s => string.Equals(s.Key, extension, StringComparison.OrdinalIgnoreCase)).Select(s => s.Value).ToList();
            }
        }

        void Interfaces.Services.IEncryptionHandlerRegistrar.Register(string fileExtension, Interfaces.IEncryptionEvents sink)
        {
            lock (this.sinks)
            {
                // The extension is stored unchanged; a null extension matches only a null lookup.
                this.sinks.Add(new KeyValuePair<string, Interfaces.IEncryptionEvents>(fileExtension, sink));
            }
        }

        void SessionManagerInterfaces.Services.IEncryptionHandlerRegistrar.Register(string fileExtension, SessionManagerInterfaces.IEncryptionEvents sink)
        {
            lock (this.legacySinks)
            {
                this.legacySinks.Add(new KeyValuePair<string, SessionManagerInterfaces.IEncryptionEvents>(fileExtension, sink));
            }
        }
    }
}
