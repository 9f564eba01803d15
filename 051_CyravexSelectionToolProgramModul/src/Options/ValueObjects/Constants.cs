/*
 * Groups the text keys for the options dialog section headers. Each value is a dotted key under
 * "Settings.Headers", and Informations matches the key StartupLicenseModule sends to open the
 * about page.
 */
namespace Cyravex.SelectionTool.Program.Modules.Options.ValueObjects
{
	internal static class Constants
	{
		public struct OptionsHeaders
		{
			#region Fields

			public const string General = "Settings.Headers.General";

			public const string EditionManager = "Settings.Headers.EditionManager";
			public const string Tutorials = "Settings.Headers.Tutorials";
			public const string Feedback = "Settings.Headers.Feedback";
			public const string Informations = "Settings.Headers.Informations";
			public const string Update = "Settings.Headers.Update";

			#endregion
		}
	}
}
