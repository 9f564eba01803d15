using Cyravex.MailInfo;
using Cyravex.Person;
using System.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Services.Editions {
	/// <summary>
	/// Reason for a mandatory edition changed
	/// </summary>
	public enum ChangeEditionReason {
		/// <summary>
		/// User switched the edition with the setting in options
		/// </summary>
		ActualEditionChanged,

		/// <summary>
		/// Actual edition was deleted
		/// </summary>
		ActualEditionDeleted,

		/// <summary>
		/// Actual edition could not be loaded
		/// </summary>
		ActualEditionLoadError,

		/// <summary>
		/// User switched to another edition
		/// </summary>
		EditionSwitched,

		Changed,

		Deleted,

		LoadError,

		Start,

		/// <summary>
		/// The active edition was changed by hand, e.g. renamed in the edition editor
		/// </summary>
		Manually,

		/// <summary>
		/// User switched to another edition in the editions manager
		/// </summary>
		EditionsManager
	}

	/// <summary>
	/// Contract for branded editions. Implementations decide what is hidden, replaced or offered
	/// for the edition that is currently active.
	/// </summary>
	public interface IEditionsService {
		bool CanChangeEdition { get; }

		/// <summary>
		/// Returns the file name of the export template.
		/// </summary>
		string ExportPortraitTemplateFilePath { get; }

		/// <summary>
		/// Returns the file name of the export template.
		/// </summary>
		string ExportTemplateFilePath { get; }

		IEnumerable<string> FeedbackUrls { get; }

		string InternalEditionVersion { get; }

		/// <summary>
		/// Returns whether the actual edition is the EGH edition. In that case no logos should be shown.
		/// </summary>
		bool IsEghEdition { get; }

		/// <summary>
		/// Returns whether there is a edition which can be loaded.
		/// </summary>
		bool IsSomeEditionEnable { get; }

		/// <summary>
		/// Returns the statistics prefix from the edition settings.
		/// </summary>
		string StatisticPrefix { get; }

		string UpdateVersionXmlUrl { get; }

		/// <summary>
		/// Returns whether the actual edition uses device placeholders. If so all devices selectable will used the device placeholder graphic
		/// </summary>
		bool UseDevicePlaceholders { get; }

		/// <summary>
		/// Only the edition name is passed, so any name for the copy is chosen inside the
		/// implementation.
		/// </summary>
		void CopyEdition(string editionName);

		/// <summary>
		/// Deletes the edition with the given edition name.
		/// </summary>
		/// <param name="editionName">Edition that should be deleted.</param>
		/// <param name="ask">Whether to ask the user.</param>
		void DeleteEdition(string editionName, bool ask);

		/// <summary>
		/// Takes mail infos and returns a sequence, so callers should use the returned infos rather
		/// than the ones they passed in.
		/// </summary>
		IEnumerable<SendMailInfo> EditSendMailInfos(IEnumerable<SendMailInfo> infos);

		/// <summary>
		/// Returns a list of all present editions.
		/// </summary>
		/// <returns></returns>
		IEnumerable<EditionInfo> GetAllEditions();

		/// <summary>
		/// Returns the settings for the given type. If the edition is not existing, then the default edition is returned.
		/// </summary>
		/// <param name="editionName">Edition name</param>
		/// <returns>Returns the edition (settings).</returns>
		Edition GetEdition(string editionName);

		/// <summary>
		/// Returns a set, so each contact appears at most once.
		/// </summary>
		ISet<Cyravex.Person.Person> GetEmailContacts();

		/// <summary>
		/// Returns a list of device types, which should bot be selectable in the actual edition..
		/// </summary>
		/// <returns></returns>
		ISet<string> GetHiddenDeviceTypes();

		/// <summary>
		/// Returns a list of mlfbs, which should not be selectable in the actual edition.
		/// </summary>
		/// <returns></returns>
		ISet<string> GetHiddenMlfbs();

		string GetLocalizedFeedbackText();

		/// <summary>
		/// Returns path of replaced graphic file name if it is set.
		/// </summary>
		/// <param name="imageFullRelativePath">Relative file path</param>
		/// <returns></returns>
		string GetReplacedGraphicPath(string imageFullRelativePath);

		/// <summary>
		/// Replacement texts come back as a set of Translation entries, so duplicates are not kept.
		/// </summary>
		ISet<Translation> GetReplacedTexts();

		IEnumerable<StartAnimation> GetStartAnimations();

		/// <summary>
		/// The argument is a text id for a module name, not a display text.
		/// </summary>
		bool IsAppModuleHidden (string appModuleNameTextId);

		/// <summary>
		/// Saves the given edition to the file.
		/// </summary>
		/// <param name="edition">Edition which should be saved.</param>
		void SaveEdition(Edition edition, string oldName);

		/// <summary>
		/// Sets the actual edition with the settings in options.
		/// </summary>
		void SetActualEdition(string editionName, ChangeEditionReason changeEditionReason);

		/// <summary>
		/// Part of the service contract; when it is called is up to the host.
		/// </summary>
		void StartUp();
	}
}
