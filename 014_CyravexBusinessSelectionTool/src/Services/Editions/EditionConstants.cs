/*
 * Gathers the fixed strings and default flags the edition feature shares: folder and file names
 * for edition data, the startup parameter key, default flag values, the graphics an edition may
 * replace, application module names, text ids for localized dialogs and the names used in edition
 * XML. Nested structs only group the constants; none of them holds state.
 */
using System;
using System.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Services.Editions
{
	public struct EditionConstants
	{
		public const string EditionDirectoryPath = "Editions";
		public const string ActualEditionFileName = "ActualEdition.xml";
		public const string NoEditionName = "";
		/// <summary>
		/// The key includes its trailing colon, so a value written directly after it stays in the
		/// same argument.
		/// </summary>
		public const string StartupParamKey = "-Edition:";
		/// <summary>
		/// Default values for the flags named by Xml.IsMlfbHiddenDefault,
		/// Xml.IsDeviceTypeHiddenDefault, Xml.IsEditable, Xml.HasExclusiveSettings and
		/// Xml.UseDevicePlaceholders. The first two carry a doubled Default because the setting
		/// name already ends in Default.
		/// </summary>
		public const bool IsMlfbHiddenDefaultDefault = true;
		public const bool IsDeviceTypeHiddenDefaultDefault = true;
		public const bool IsEditableDefault = true;
		public const bool HasExclusiveSettingsDefault = false;
		public const bool UseDevicePlaceholdersDefault = false;
		/// <summary>
		/// This id is also the first element of the only entry in ReplaceableGraphics, linking it
		/// to the built-in image.
		/// </summary>
		public const string SplashScreenTextId = "Edition.Graphics.Ids.SplashScreen";
		/// <summary>
		/// Each tuple pairs a graphic text id (Item1) with a WPF pack URI (Item2) pointing at an
		/// image resource inside the SelectionTool assembly. Readonly stops the field being
		/// reassigned, but the value behind the IEnumerable is a List.
		/// </summary>
		public static readonly IEnumerable<Tuple<string, string>> ReplaceableGraphics = new List<Tuple<string, string>>() { new Tuple<string, string>(SplashScreenTextId, "pack://application:,,,/SelectionTool;component/GRA_RTSetup_Splash.png") };
		/// <summary>
		/// Names of application modules, kept apart from text ids and XML names.
		/// </summary>
		public struct AppModuleNames
		{
			public const string Dc24VoltConfigurator = "SolutionNavigation.Dc24VConfigurator";
			public const string CloudShortcutButton = "CloudShortcutButton";
		}

		/// <summary>
		/// Text ids for localized strings. Most dialogs come as a Title and Message pair sharing
		/// one prefix, e.g. Editions.ImportError.Title and Editions.ImportError.Message.
		/// </summary>
		public struct TextIds
		{
			public const string NoEditionNameTextId = "Editions.NoEdition";
			public const string CopyTextId = "Editions.Copy";
			public const string ManagerTitle = "Editions.Manager.Title";
			public const string EditWindowTitle = "Editions.EditWindow.Title";
			public const string Edition = "Editions.Edition";
			public const string ZipErrorTitle = "Editions.ZipErrorTitle";
			public const string ZipErrorMessage = "Editions.ZipErrorMessage";
			public const string ImportDoneTitle = "Editions.ImportDone.Title";
			public const string ImportDoneMessage = "Editions.ImportDone.Message";
			public const string ExportDoneTitle = "Editions.ExportDone.Title";
			public const string ExportDoneMessage = "Editions.ExportDone.Message";
			public const string ImportErrorTitle = "Editions.ImportError.Title";
			public const string ImportErrorMessage = "Editions.ImportError.Message";
			public const string ExportErrorTitle = "Editions.ExportError.Title";
			public const string ExportErrorMessage = "Editions.ExportError.Message";
			public const string LoadErrorTitle = "Editions.LoadError.Title";
			public const string LoadErrorMessage = "Editions.LoadError.Message";
			public const string LoadActualEditionErrorTitle = "Editions.LoadActualEditionError.Title";
			public const string LoadActualEditionErrorMessage = "Editions.LoadActualEditionError.Message";
			public const string SaveActualEditionErrorTitle = "Editions.SaveActualEditionError.Title";
			public const string SaveActualEditionErrorMessage = "Editions.SaveActualEditionError.Message";
			public const string SaveErrorTitle = "Editions.SaveError.Title";
			public const string SaveErrorMessage = "Editions.SaveError.Message";
			public const string DeleteErrorTitle = "Editions.DeleteError.Title";
			public const string DeleteErrorMessage = "Editions.DeleteError.Message";
			public const string DeleteTitle = "Editions.Delete.Title";
			public const string DeleteMessage = "Editions.Delete.Message";
			public const string EditionAlreadyExists = "Editions.EditionAlreadyExists";
			public const string EditionAlreadyExistsTitle = "Editions.EditionAlreadyExists.Title";
			public const string NewStartTitle = "Editions.NewStart.Title";
			/// <summary>
			/// The NewStart messages split into info texts for a changed, deleted or failed edition
			/// and question texts, with one question variant for running without an edition.
			/// </summary>
			public const string NewStartMessageInfoChanged = "Editions.NewStart.Message.Info.Changed";
			public const string NewStartMessageInfoDeleted = "Editions.NewStart.Message.Info.Deleted";
			public const string NewStartMessageInfoLoadError = "Editions.NewStart.Message.Info.LoadError";
			public const string NewStartMessageQuestion = "Editions.NewStart.Message.Question";
			public const string NewStartWithoutEditionMessageQuestion = "Editions.NewStart.Message.Question.WithoutEdition";
			public const string EditionNameNullErrorTitle = "Editions.EditionNameNullError.Title";
			public const string EditionNameNullErrorMessage = "Editions.EditionNameNullError.Message";
		}

		/// <summary>
		/// Names used in edition XML. Plural names such as Graphics, StartAnimations, AppModules,
		/// Contacts, FeedbackUrls and PlugIns each have a singular partner, and Mlfbs and
		/// DeviceTypes likewise.
		/// </summary>
		public struct Xml
		{
			public const string Name = "Name";
			public const string Author = "Author";
			public const string Description = "Description";
			public const string IsMlfbHiddenDefault = "IsMlfbHiddenDefault";
			public const string IsDeviceTypeHiddenDefault = "IsDeviceTypeHiddenDefault";
			public const string Edition = "Edition";
			public const string DeviceTypes = "DeviceTypes";
			public const string Mlfbs = "Mlfbs";
			public const string Graphics = "Graphics";
			public const string Graphic = "Graphic";
			public const string GraphicName = "GraphicName";
			public const string Texts = "Texts";
			public const string StartAnimations = "StartAnimations";
			public const string StartAnimation = "StartAnimation";
			public const string AppModules = "AppModules";
			public const string AppModule = "AppModule";
			public const string Text = "Text";
			public const string DeviceType = "DeviceType";
			public const string Mlfb = "Mlfb";
			/// <summary>
			/// IsHidden and the three names after it line up with HideableBusinessObject.IsHidden
			/// and with the TextId, Language and TextValue of Translation.
			/// </summary>
			public const string IsHidden = "IsHidden";
			public const string TextId = "TextId";
			public const string Language = "Language";
			public const string TextValue = "TextValue";
			/// <summary>
			/// These two names match the properties of ReplaceGraphic.
			/// </summary>
			public const string GraphicTextId = "GraphicTextId";
			public const string ChangedGraphicFileName = "ChangedGraphicFileName";
			public const string ActualEdition = "ActualEdition";
			public const string Version = "Version";
			public const string InternalVersion = "InternalVersion";
			public const string ModifiedDateTime = "ModifiedDateTime";
			public const string IsEditable = "IsEditable";
			public const string SplashScreenHeaderColor = "SplashScreenHeaderColor";
			public const string HasExclusiveSettings = "HasExclusiveSettings";
			public const string UseDevicePlaceholders = "UseDevicePlaceholders";
			public const string UpdateVersionXmlUrl = "UpdateVersionXmlUrl";
			public const string IsEghEdition = "IsEghEdition";
			public const string Contacts = "Contacts";
			public const string Contact = "Contact";
			public const string FeedbackTexts = "FeedbackTexts";
			public const string FeedbackUrls = "FeedbackUrls";
			public const string FeedbackUrl = "FeedbackUrl";
			public const string LoginUrl = "LoginUrl";
			public const string StatisticPrefix = "StatisticPrefix";
			public const string ContactName = "ContactName";
			public const string ContactEmail = "ContactEmail";
			public const string ContactDescription = "ContactDescription";
			public const string ExportPortraitTemplateFileName = "ExportPortraitTemplateFileName";
			public const string ExportTemplateFileName = "ExportTemplateFileName";
			public const string PlugIns = "PlugIns";
			/// <summary>
			/// PlugInName, PlugInDll and PlugInType line up with the name, DLL path and type that a
			/// PlugIn is constructed from.
			/// </summary>
			public const string PlugIn = "PlugIn";
			public const string PlugInName = "PlugInName";
			public const string PlugInDll = "PlugInDll";
			public const string PlugInType = "PlugInType";
			public const string Authentication = "Authentication";
			public const string MailManager = "MailManager";
		}
	}
}
