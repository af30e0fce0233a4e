/*
 * Describes one encrypted archive belonging to a product: where it is read from, the folder it is
 * extracted to, its versions, extraction date and state. It shows the read-only parts through two
 * interface generations. Refresh hands the object, together with the owning product's decryption
 * API, to the decryption access layer.
 */
using System;
using torneTec.SessionManager.Interfaces;
using torneTec.SessionManager.Interfaces.Enums;
using torneTec.SessionManager.Services;

namespace torneTec.SessionManager
{
	internal class EncryptedArchive : IEncryptedArchive, SessionManagerInterfaces.IEncryptedArchive
	{
		internal string SourcePath { get; set; } = string.Empty;
		internal string TargetFolderPath { get; set; } = string.Empty;
		internal Version SourceVersion { get; set; }
		internal Version TargetVersion { get; set; }
		internal DateTime? ExtractionDate { get; set; }
		internal EncryptedArchiveState State { get; set; }
		internal bool RequiredToStart { get; set; }
		private readonly Product product;
		internal Product Product => product;
		
		public EncryptedArchive(Product product)
		{
			this.product = product;
		}
		
		internal void Refresh()
		{
			// Needs both Product and Product.Owner to be non-null, so a null product given to the
			// constructor only fails here, as a NullReferenceException.
			DecryptionApiAccess.GetArchiveState(this, Product.Owner.DecryptionApi, true);
		}

		#region V2 Interfaces

		string IEncryptedArchive.SourcePath => SourcePath;
		string IEncryptedArchive.TargetFolderPath => TargetFolderPath;
		EncryptedArchiveState IEncryptedArchive.State => State;

		#endregion
		#region V3 Interfaces
		
		string SessionManagerInterfaces.IEncryptedArchive.SourcePath => SourcePath;
		string SessionManagerInterfaces.IEncryptedArchive.TargetFolderPath => TargetFolderPath;
		/// <summary>
		/// The cast converts by underlying numeric value, so both enums must keep the same number
		/// for each state; a value with no match passes through as an unnamed number.
		/// </summary>
		SessionManagerInterfaces.Enums.EncryptedArchiveState SessionManagerInterfaces.IEncryptedArchive.State => (SessionManagerInterfaces.Enums.EncryptedArchiveState)State;

		#endregion
	}
}
