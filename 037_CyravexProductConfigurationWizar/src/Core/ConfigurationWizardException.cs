namespace Cyravex.Product.ConfigurationWizard.Core
{
	#region namespaces

	using System;

	#endregion

	/// <summary>
	/// Thrown by the wizard's view models when the information they are given cannot be shown.
	/// </summary>
	[Serializable]
	public class ConfigurationWizardException : Exception
	{
		public ConfigurationWizardException(string message) : base(message)
		{
		}
	}
}
