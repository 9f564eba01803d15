/*
 * Describes migration targets: a list of target identifiers, optional named alternative lists, an
 * info text and its level, and an availability flag.
 */
using System.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Model.ValueObjects
{
	public class MigrationTargetInfo
	{
		public struct InfoType
		{
			public const string Info = "Info";
			public const string Warning = "Warning";
			public const string Error = "Error";
		}

		private IList<string> _migrationTargetMlfb;
		/// <summary>
		/// Needs more than one entry, so a single alternative does not count.
		/// </summary>
		public bool HasAlternatives { get { return MigrationAlternatives != null && MigrationAlternatives.Count > 1; } }
		public Dictionary<string, List<string>> MigrationAlternatives { get; set; }
		public string MigrationInformation { get; set; }
		public string MigrationInformationType { get; set; }
		public bool MigrationTargetAvailable { get; set; }

		public IList<string> MigrationTargetMlfbs
		{ 
			get
			{
				// Creates an empty list on first read, so it never returns null before
				// SelectAlternative runs.
				return _migrationTargetMlfb ?? (_migrationTargetMlfb = new List<string>());
			}
		}

		public void SelectAlternative(string alternativeKey)
		{
			// Replaces the target list with the stored list itself, so later edits through
			// MigrationTargetMlfbs change that dictionary entry as well. An unknown key throws
			// KeyNotFoundException.
			_migrationTargetMlfb = MigrationAlternatives[alternativeKey];
		}
	}
}
