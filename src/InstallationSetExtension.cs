/*
 * Exposes an installation-set extension through two parallel families of interfaces, the
 * Interfaces-qualified ones and the unqualified ones, by explicit implementations that forward to
 * the inherited Extension values and to the InstallationSet property.
 */
using System.Collections.Generic;
using torneTec.SessionManager.Interfaces.Enums;
using torneTec.SessionManagerInterfaces;

namespace torneTec.SessionManager
{
   internal class InstallationSetExtension : Extension, Interfaces.IInstallationSetExtension,
                                                            IInstallationSetExtension
   {
      #region Properties

      /// <summary>
      /// Nullable; both interface views return this same object, so setting it here updates both.
      /// </summary>
      internal InstallationSet? InstallationSet { get; set; }

      #endregion

      #region IInstallationSetExtension members

      Interfaces.IInstallationSet? Interfaces.IInstallationSetExtension.InstallationSet => InstallationSet;

      #endregion

      #region IInstallationSetExtension members 

      IInstallationSet? IInstallationSetExtension.InstallationSet => InstallationSet;

      #endregion

      #region Methods

      #region IExtension members

      string Interfaces.IExtension.Date => Date;
      string Interfaces.IExtension.Version => Version;
      string Interfaces.IExtension.IssueId => IssueId;
      ExtensionKind Interfaces.IExtension.Kind => Kind;
      string Interfaces.IExtension.User => User;

      #endregion

      #region IExtension members

      string IExtension.Date => Date;
      string IExtension.Version => Version;
      string IExtension.IssueId => IssueId;
      /// <summary>
      /// The enum cast maps by underlying number, not by name: a Kind whose value is 2 becomes
      /// whichever member has value 2 in the other enum.
      /// </summary>
      SessionManagerInterfaces.Enums.ExtensionKind IExtension.Kind => (SessionManagerInterfaces.Enums.ExtensionKind)Kind;
      /// <summary>
      /// This view never reports licenses.
      /// </summary>
      IEnumerable<ILicense>? IExtension.Licenses => null;
      string IExtension.User => User;

      #endregion

      #endregion
   }
}
