using torneTec.SessionManagerInterfaces.Enums;


namespace torneTec.SessionManagerInterfaces
{
    public static class ExtensionMethods
	{
		/// <summary>
		/// Returns true if an <see cref="IInstallationSet"/> supports offline license activation.
		/// </summary>
		/// <param name="value"><see cref="IInstallationSet"/> the connected product installation.</param>
		/// <returns></returns>
		public static bool SupportsActivation(this IInstallationSet value)
        {
			// A null set counts as not supporting activation; either activating or user
			// deactivation is enough.
			return value != null
				&& (value.CanActivate || value.CanUserDeactivate);
        }
	}
}
