/*
 * Manages editions: named configurations, each stored in its own directory under a main edition
 * path, that hide app modules, device types and articles, replace texts and graphics, and supply
 * plug-ins, contacts, feedback data and update addresses for the running program. The active
 * edition's name comes from the app settings. The edition itself is loaded lazily through
 * ActualEdition on first use and then cached, and so are the derived hidden sets, replaced texts
 * and start animations. Loading goes through GetEdition, which fills in null-state entries for
 * every known article and device type. Changing, deleting or failing to load the active edition
 * goes through SetActualEdition, which informs or asks the user and then, unless there was a load
 * error or the user answered No, closes the application through the termination service with the
 * new edition's start argument.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows;
using Cyravex.Base.Authentication;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Logging;
using Cyravex.MailInfo;
using Cyravex.Person;
using Cyravex.Reflection;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Windows.ApplicationTermination;
using DirectoryInfo = System.IO.DirectoryInfo;
using Path = System.IO.Path;

namespace Cyravex.SelectionTool.Platform
{
    public class EditionsService : IEditionsService
    {
        private const string Nordatra = "Nordatra";
        /// <summary>
        /// Read once per process from the application config key; the fallback address is used when
        /// the key is absent.
        /// </summary>
        private static readonly string NordatraVersionXmlUrl = ConfigurationManager.AppSettings["NordatraVersionXmlUrl"] ?? "https://updates.example/egh001-stv";

        protected readonly IAppSettings _appSettings;
        private readonly IDialogService _dialogService;
        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly ITextProvider<string> _textProvider;
        protected readonly ILogger Logger;

        /// <summary>
        /// Cache behind ActualEdition; stays null until the first read of that property.
        /// </summary>
        private Edition _actualEdition;
        /// <summary>
        /// Each of these caches is built on first request from ActualEdition and never rebuilt, so
        /// it reflects the edition loaded at that moment.
        /// </summary>
        private ISet<string> _hiddenAppModules;
        private ISet<string> _hiddenDeviceTypes;
        private ISet<string> _hiddenMlfbs;
        private ISet<Translation> _replacedTexts;
        private ISet<StartAnimation> _startAnimations;
        /// <summary>
        /// Resolved lazily through TerminationService rather than injected.
        /// </summary>
        private IApplicationTerminationService _terminationService;

        /// <summary>
        /// Only stores the dependencies; no edition is loaded until a member first reads
        /// ActualEdition.
        /// </summary>
        public EditionsService(IAppSettings appSettings, ITextProvider<string> textProvider, IDialogService dialogService, ILogger logger, ILocaleAppComponent localeAppComponent)
        {
            _appSettings = appSettings;
            _textProvider = textProvider;
            _dialogService = dialogService;
            Logger = logger;
            _localeAppComponent = localeAppComponent;
        }

        protected Edition ActualEdition
        {
            // Callers must check IsSomeEditionEnable first, because GetEdition throws when the
            // stored name is empty.
            get
            {
                // The log lines below are written only on the first load, since later reads return
                // the cached edition here.
                if (_actualEdition != null) return _actualEdition;
                _actualEdition = GetEdition(_appSettings.ActualEdition);
                // On a load error, SetActualEdition shows the load-error message, clears the
                // stored name and does not close the application. An empty-named edition then
                // replaces the failed one so later reads do not retry the load.
                if (_actualEdition.IsLoadError)
                {
                    SetActualEdition("", ChangeEditionReason.LoadError);
                    _actualEdition = new Edition { Name = "" };
                }
                Logger.Info("EDITION LOADED:\t\t\t" + _actualEdition.Name, this);
                Logger.Info("Edition-Version:\t\t" + _actualEdition.Version, this);
                Logger.Info("Edition-InternalVersion:\t\t" + _actualEdition.InternalVersion, this);
                Logger.Info("Edition-ModifiedDateTime:\t" + _actualEdition.ModifiedDateTime, this);
                Logger.Info("Edition-IsLoadError:\t\t" + _actualEdition.IsLoadError, this);
                return _actualEdition;
            }
            set { _actualEdition = value; }
        }

        public bool CanChangeEdition
        {
            // With no edition set, changes are always allowed; otherwise the loaded edition's
            // IsEditable flag decides.
            get { return !IsSomeEditionEnable || ActualEdition.IsEditable; }
        }

        public string ExportPortraitTemplateFilePath
        {
            get
            {
                // Empty when no edition is active or the edition names no portrait template;
                // otherwise the file name is resolved inside the edition's own directory.
                if (!IsSomeEditionEnable) return string.Empty;
                if (string.IsNullOrEmpty(ActualEdition.ExportPortraitTemplateFileName)) return string.Empty;
                return Path.Combine(EditionHelper.GetEditionDirectoryPath(ActualEdition.Name), ActualEdition.ExportPortraitTemplateFileName);
            }
        }

        public string ExportTemplateFilePath
        {
            get
            {
                // Same resolution as the portrait template: an empty result means no template,
                // never a missing-file error.
                if (!IsSomeEditionEnable) return string.Empty;
                if (string.IsNullOrEmpty(ActualEdition.ExportTemplateFileName)) return string.Empty;
                return Path.Combine(EditionHelper.GetEditionDirectoryPath(ActualEdition.Name), ActualEdition.ExportTemplateFileName);
            }
        }

        public IEnumerable<string> FeedbackUrls
        {
            get
            {
                if (!IsSomeEditionEnable) return Enumerable.Empty<string>();
                return ActualEdition.FeedbackUrls;
            }
        }

        public string InternalEditionVersion
        {
            get
            {
                if (!IsSomeEditionEnable) return string.Empty;
                return ActualEdition.InternalVersion;
            }
        }

        public bool IsEghEdition
        {
            get { return IsSomeEditionEnable && ActualEdition.IsEghEdition; }
        }

        /// <summary>
        ///     Gets a value indicating whether some edition is anable. Edition can be null!
        /// </summary>
        public bool IsSomeEditionEnable
        {
            // Depends only on the stored name, not on whether that edition loads; after a load
            // error the name has already been cleared by SetActualEdition.
            get { return !string.IsNullOrEmpty(_appSettings.ActualEdition); }
        }

        public string StatisticPrefix
        {
            get
            {
                if (!IsSomeEditionEnable) return string.Empty;
                return ActualEdition.StatisticPrefix;
            }
        }

        private IApplicationTerminationService TerminationService
        {
            // Resolved from the service locator on first use and kept for later calls.
            get { return _terminationService ?? (_terminationService = ServiceLocator.Current.GetInstance<IApplicationTerminationService>()); }
        }

        public string UpdateVersionXmlUrl
        {
            get
            {
                if (!IsSomeEditionEnable) return string.Empty;
                // The fixed update address applies only to the Nordatra EGH edition and only when
                // the edition itself gives no address.
                if (IsEghEdition && string.IsNullOrEmpty(ActualEdition.UpdateVersionXmlUrl) && _appSettings.ActualEdition == Nordatra) return NordatraVersionXmlUrl;
                return ActualEdition.UpdateVersionXmlUrl;
            }
        }

        /// <summary>
        ///     Gets a value indicating whether device placeholders needed in this edition.
        /// </summary>
        public bool UseDevicePlaceholders
        {
            // The null test is redundant for the getter's own result but keeps the check safe if
            // ActualEdition was set to null through the setter.
            get { return IsSomeEditionEnable && (ActualEdition != null && ActualEdition.UseDevicePlaceholders); }
        }

        /// <summary>
        /// Makes every device family and device type known to the product service appear in the
        /// edition, using None as the filter so nothing is left out. Families and types share the
        /// one DeviceTypes list and are matched only by name. New entries get a null hidden state,
        /// meaning the edition's default decides.
        /// </summary>
        protected static Edition AddMissingDeviceTypes(Edition edition)
        {
            IProductService productService = ServiceLocator.Current.GetInstance<IProductService>();
            foreach (DeviceFamily family in productService.GetDeviceFamilies(EditionsFilterMode.None))
            {
                var familyEd = edition.DeviceTypes.FirstOrDefault(editionDeviceType => editionDeviceType.Object == family.Name);
                // A family named like an existing type entry counts as present, and so does a type
                // named like an existing family.
                if (familyEd == null) edition.DeviceTypes.Add(new HideableBusinessObject(family.Name, null));
                foreach (DeviceType type in productService.GetDeviceTypes(family, EditionsFilterMode.None))
                {
                    var typeEd = edition.DeviceTypes.FirstOrDefault(editionDeviceType => editionDeviceType.Object == type.Name);
                    if (typeEd == null) edition.DeviceTypes.Add(new HideableBusinessObject(type.Name, null));
                }
            }

            return edition;
        }

        /// <summary>
        /// Adds a null-state entry for each article from EditionHelper that the edition has no
        /// entry for with state true or false. This lets GetHiddenMlfbs apply IsMlfbHiddenDefault
        /// to articles the edition file never mentions.
        /// </summary>
        protected static Edition AddMissingMlfbs(Edition edition)
        {
            foreach (string mlfbWithoutPseudoArticle in EditionHelper.GetAllMlfbWithoutPseudoArticle())
            {
                if (!edition.Mlfbs.Contains(new HideableBusinessObject(mlfbWithoutPseudoArticle, true)) &&
                    !edition.Mlfbs.Contains(new HideableBusinessObject(mlfbWithoutPseudoArticle, false))) edition.Mlfbs.Add(new HideableBusinessObject(mlfbWithoutPseudoArticle, null));
            }
            return edition;
        }

        public void CopyEdition(string editionName)
        {
            // Loads the source edition fully, including the added null-state entries, so the copy
            // is saved with them.
            Edition copy = GetEdition(editionName);
            if (copy.IsLoadError) return;
            // Renames before saving so the edition file is written under the new name's directory.
            string copyName = GetCopyEditionName(editionName);
            copy.Name = copyName;
            if (!EditionHelper.CreateMainEditionDirectoryAndEditionDirectory(copyName, null)) return;
            // Passing the source name makes SaveEdition copy the source directory's other files,
            // such as graphics, into the new directory.
            SaveEdition(copy, editionName);
        }

        public void DeleteEdition(string editionName, bool ask)
        {
            // Without a confirmation prompt the result stays Yes, so a call with ask false deletes
            // at once.
            if (string.IsNullOrEmpty(editionName)) throw new EditionException("EditionName is null");
            MessageBoxResult yes = MessageBoxResult.Yes;
            if (ask)
            {
                string message = string.Format(_textProvider.GetText("Editions.Delete.Message"), editionName);
                string caption = _textProvider.GetText("Editions.Delete.Title");
                yes = _dialogService.ShowMessageBox(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question);
            }
            if (yes != MessageBoxResult.Yes) return;
            try
            {
                // Deletes the whole edition directory recursively, including graphics and
                // templates.
                Directory.Delete(EditionHelper.GetEditionDirectoryPath(editionName), true);
                System.Threading.Thread.Sleep(200);
            }
            catch (Exception exc)
            {
                // Errors are shown to the user and not rethrown, so the code below runs whether or
                // not the deletion succeeded.
                Logger.Error(exc, this);
                string message = string.Format(_textProvider.GetText("Editions.DeleteError.Message"), editionName) + Environment.NewLine + Environment.NewLine + exc.Message;
                string caption = _textProvider.GetText("Editions.DeleteError.Title");
                _dialogService.ShowMessageBox(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // Only a confirmed, interactive deletion of the active edition clears it.
            // SetActualEdition with Deleted shows the deleted message and then closes the
            // application with the start argument for the empty name.
            if (ask && !string.IsNullOrEmpty(editionName) && _appSettings.ActualEdition == editionName) SetActualEdition("", ChangeEditionReason.Deleted);
        }

        public IEnumerable<SendMailInfo> EditSendMailInfos(IEnumerable<SendMailInfo> infos)
        {
            if (!IsSomeEditionEnable) return infos;
            // Only the first plug-in of type MailManager is used; any others are ignored.
            var plugIn = ActualEdition.PlugIns.FirstOrDefault(plugIn1 => plugIn1.Type == "MailManager");
            if (plugIn == null) return infos;
            IMailManager mailManager = AssemblyHelper.CreateInstanse<IMailManager>(plugIn.DllPath);
            // If the plug-in assembly yields no instance, the mail infos pass through unchanged.
            if (mailManager == null) return infos;
            return mailManager.EditSendMailInfos(infos);
        }

        public IEnumerable<EditionInfo> GetAllEditions()
        {
            // The first entry always stands for the product edition without an edition name; it is
            // listed even when no edition directory exists.
            var result = new List<EditionInfo>
            {
                new EditionInfo("", false, false) //Für die Produktedition.Kein Name, kein Laden.
            };

            string mainDir = EditionHelper.GetMainEditionPath();
            if (!Directory.Exists(mainDir)) return result;
            // Every subdirectory name is taken as an edition name and loaded fully, so a broken
            // edition shows its load-error dialog here and is listed with its IsLoadError flag
            // set.
            foreach (string subDir in Directory.GetDirectories(mainDir))
            {
                string name = new DirectoryInfo(subDir).Name;
                Edition e = GetEdition(name);
                result.Add(new EditionInfo(e.Name, e.IsLoadError, e.IsEditable));
            }
            return result;
        }

        /// <summary>
        /// Appends the localized copy word until no directory with that name exists. For example,
        /// if the text reads Copy and A Copy already exists, the loop tries A Copy, then A Copy
        /// Copy, and returns the first name whose directory is free.
        /// </summary>
        private string GetCopyEditionName(string editionName)
        {
            string basName = editionName;
            string copyName;
            string path;
            do
            {
                basName = basName + " " + _textProvider.GetText("Editions.Copy");
                copyName = basName;
                path = EditionHelper.GetEditionDirectoryPath(copyName);
            } while (Directory.Exists(path));
            return copyName;
        }

        /// <summary>
        /// Throws on an empty name. Any failure while reading the file is logged and shown to the
        /// user, and a stub edition with IsLoadError set is returned instead of an exception. After
        /// a successful load, entries for all known articles and device types are added.
        /// </summary>
        public virtual Edition GetEdition(string editionName)
        {
            if (string.IsNullOrEmpty(editionName)) throw new EditionException("EditionName is null");
            Edition edition;
            try
            {
                string filePath = EditionHelper.GetEditionFilePath(editionName);
                edition = EditionHelper.LoadEditionFromFile(filePath, false);
            }
            catch (Exception exc)
            {
                Logger.Error(exc, this);
                string message = string.Format(_textProvider.GetText("Editions.LoadError.Message"), editionName) + Environment.NewLine + Environment.NewLine + exc.Message;
                string caption = _textProvider.GetText("Editions.LoadError.Title");
                _dialogService.ShowMessageBox(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                return new Edition { Name = editionName, IsLoadError = true };
            }
            edition = AddMissingMlfbs(edition);
            edition = AddMissingDeviceTypes(edition);
            return edition;
        }

        public ISet<Person.Person> GetEmailContacts()
        {
            // Returns the edition's own contact set, not a copy.
            if (!IsSomeEditionEnable) return new HashSet<Person.Person>();
            return ActualEdition.Contacts;
        }

        private string GetFeedbackText(string twoLetterLanguage)
        {
            // Matches on the two-letter language code exactly; an empty string means no text
            // exists for that language.
            var translation = ActualEdition.FeedbackTexts.FirstOrDefault(text => text.Language == twoLetterLanguage);
            if (translation == null) return string.Empty;
            return translation.TextValue;
        }

        private ISet<string> GetHiddenAppModules()
        {
            // When no edition is active, a fresh empty set is returned and nothing is cached.
            if (!IsSomeEditionEnable) return new HashSet<string>();
            if (_hiddenAppModules != null) return _hiddenAppModules;
            _hiddenAppModules = new HashSet<string>();
            if (ActualEdition != null)
            {
                // Only entries explicitly marked hidden count; a null state means visible for app
                // modules, because no default flag applies here.
                foreach (HideableBusinessObject appModule in ActualEdition.AppModules.Where(appModule => appModule.IsHidden ?? false))
                {
                    _hiddenAppModules.Add(appModule.Object);
                }
            }

            return _hiddenAppModules;
        }

        public ISet<string> GetHiddenDeviceTypes()
        {
            if (!IsSomeEditionEnable) return new HashSet<string>();
            if (_hiddenDeviceTypes != null) return _hiddenDeviceTypes;
            _hiddenDeviceTypes = new HashSet<string>();
            if (ActualEdition != null)
            {
                // Explicitly hidden entries are always included; explicitly visible ones never
                // are.
                foreach (HideableBusinessObject deviceType in ActualEdition.DeviceTypes.Where(deviceType => deviceType.IsHidden ?? false))
                {
                    _hiddenDeviceTypes.Add(deviceType.Object);
                }
                // Entries with a null state, including those added by AddMissingDeviceTypes, are
                // hidden only when the edition hides by default.
                if (ActualEdition.IsDeviceTypeHiddenDefault)
                {
                    foreach (HideableBusinessObject deviceType in ActualEdition.DeviceTypes.Where(deviceType => deviceType.IsHidden == null)) _hiddenDeviceTypes.Add(deviceType.Object);
                }
            }

            return _hiddenDeviceTypes;
        }

        public ISet<string> GetHiddenMlfbs()
        {
            if (!IsSomeEditionEnable) return new HashSet<string>();
            if (_hiddenMlfbs != null) return _hiddenMlfbs;
            _hiddenMlfbs = new HashSet<string>();
            if (ActualEdition != null)
            {
                IProductService productService = ServiceLocator.Current.GetInstance<IProductService>();
                // Explicit entries are handled first. True hides the article. False keeps it
                // visible only if the product service finds at least one device type for it among
                // products and catalog products; otherwise it is hidden anyway.
                foreach (HideableBusinessObject mlfb in ActualEdition.Mlfbs.Where(mlfb => mlfb.IsHidden != null))
                {
                    if (mlfb.IsHidden ?? false)
                    {
                        _hiddenMlfbs.Add(mlfb.Object);
                        continue;
                    }
                    bool anyCatalog = productService.GetDeviceTypesIdForArticle(mlfb.Object, EditionsFilterMode.ProductsAndCatalogProducts).Any();
                    if (!anyCatalog) _hiddenMlfbs.Add(mlfb.Object);
                }

                // Null-state entries, mostly those filled in by AddMissingMlfbs, follow the
                // edition's default flag.
                if (ActualEdition.IsMlfbHiddenDefault)
                {
                    foreach (HideableBusinessObject mlfb in ActualEdition.Mlfbs.Where(mlfb => mlfb.IsHidden == null)) _hiddenMlfbs.Add(mlfb.Object);
                }
            }

            return _hiddenMlfbs;
        }

        public string GetLocalizedFeedbackText()
        {
            if (!IsSomeEditionEnable) return string.Empty;
            // Falls back from the current UI language to English, then German. For example, with a
            // French UI and only a German feedback text, the first two lookups return empty and
            // the German text is returned.
            string result = GetFeedbackText(_localeAppComponent.CurrentCulture.TwoLetterISOLanguageName);
            if (!string.IsNullOrEmpty(result)) return result;
            result = GetFeedbackText("en");
            if (!string.IsNullOrEmpty(result)) return result;
            result = GetFeedbackText("de");
            if (!string.IsNullOrEmpty(result)) return result;
            return string.Empty;
        }

        public string GetReplacedGraphicPath(string imageFullRelativePath)
        {
            if (!IsSomeEditionEnable) return imageFullRelativePath;
            if (ActualEdition == null) return imageFullRelativePath;
            // The constant table pairs a graphic text id (Item1) with the default relative image
            // path (Item2); only paths listed there can be replaced through the edition's
            // Graphics.
            var replaceableGraphicTuple = EditionConstants.ReplaceableGraphics.FirstOrDefault(tuple => tuple.Item2 == imageFullRelativePath);
            if (replaceableGraphicTuple != null)
            {
                var replaceGraphic = ActualEdition.Graphics.FirstOrDefault(graph => graph.GraphicTextId == replaceableGraphicTuple.Item1);
                if (replaceGraphic != null)
                {
                    string changedRelativePath = EditionHelper.GetChangedGraphicRelativePath(ActualEdition.Name, replaceGraphic.ChangedGraphicFileName);
                    // The replacement counts only if the file really exists under the entry
                    // assembly folder. The caller gets the relative path, not the full one.
                    string changedGraph = Path.Combine(AssemblyHelper.GetEntryAssemblyFolder(), changedRelativePath);
                    if (System.IO.File.Exists(changedGraph))
                    {
                        return changedRelativePath;
                    }
                }
            }
            // If no graphic replacement applies, a start animation named like the requested path
            // can redirect it to that animation's graphic, again only when the file exists.
            var startAnimationTuple = GetStartAnimations().FirstOrDefault(animation => animation.Name == imageFullRelativePath);
            if (startAnimationTuple != null)
            {
                string changedRelativePath = EditionHelper.GetChangedGraphicRelativePath(ActualEdition.Name, startAnimationTuple.GraphicPath);
                string changedGraph = Path.Combine(AssemblyHelper.GetEntryAssemblyFolder(), changedRelativePath);
                if (System.IO.File.Exists(changedGraph))
                {
                    return changedRelativePath;
                }
            }
            // With no matching replacement the requested path comes back unchanged, so callers can
            // use the result unconditionally.
            return imageFullRelativePath;
        }

        public ISet<Translation> GetReplacedTexts()
        {
            if (!IsSomeEditionEnable) return new HashSet<Translation>();
            if (_replacedTexts != null) return _replacedTexts;
            _replacedTexts = new HashSet<Translation>();
            if (ActualEdition != null)
            {
                // The edition's own texts and all start animation texts are merged into one set;
                // equal translations collapse into one entry.
                _replacedTexts.UnionWith(ActualEdition.Texts);
                foreach (StartAnimation startAnimation in ActualEdition.StartAnimations)
                {
                    _replacedTexts.UnionWith(startAnimation.Texts);
                }
            }
            return _replacedTexts;
        }

        /// <summary>
        ///     Wenn keine Edition aktiv ist, dann wird eine leere Hashsat zurück gegeben.
        /// </summary>
        public IEnumerable<StartAnimation> GetStartAnimations()
        {
            // Start animations are copied into a cached set on first call, so later changes to the
            // edition's list are not seen.
            if (!IsSomeEditionEnable) return new HashSet<StartAnimation>();
            if (_startAnimations != null) return _startAnimations;
            _startAnimations = new HashSet<StartAnimation>();
            if (ActualEdition != null)
            {
                _startAnimations.UnionWith(ActualEdition.StartAnimations);
            }
            return _startAnimations;
        }

        public bool IsAppModuleHidden(string appModuleNameTextId)
        {
            // The argument is compared against the edition's app module entries exactly, with no
            // case folding.
            return GetHiddenAppModules().Contains(appModuleNameTextId);
        }

        public void SaveEdition(Edition edition, string oldName)
        {
            // Writes the edition file first, then, if the name changed, copies every other file
            // from the old directory into the new one, overwriting files with equal names. The old
            // directory and its edition file are left in place. Failures are logged and shown in a
            // dialog, not rethrown.
            if (string.IsNullOrEmpty(edition.Name)) throw new EditionException("EditionName is null");
            try
            {
                EditionHelper.SaveEditionInFile(edition);
                string oldDirectory = EditionHelper.GetEditionDirectoryPath(oldName);
                string newDictionary = EditionHelper.GetEditionDirectoryPath(edition.Name);
                if (oldDirectory != newDictionary)
                {
                    string sourceEditionFile = EditionHelper.GetEditionFilePath(oldName);
                    // The old edition file is skipped because the new one has just been written
                    // under the new name.
                    foreach (string file in Directory.GetFiles(oldDirectory).Where(file => file != sourceEditionFile))
                    {
                        var fiSource = new FileInfo(file);
                        string destFile = Path.Combine(newDictionary, fiSource.Name);
                        if (file != destFile) System.IO.File.Copy(file, destFile, true);
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Error(exc, this);
                string message = string.Format(_textProvider.GetText("Editions.SaveError.Message"), edition.Name) + Environment.NewLine + Environment.NewLine + exc.Message;
                string caption = _textProvider.GetText("Editions.SaveError.Title");
                _dialogService.ShowMessageBox(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public virtual void SetActualEdition(string editionName, ChangeEditionReason changeEditionReason)
        {
            string message;
            // Changed-type and deleted-type reasons only inform the user and always close. Load
            // errors inform, clear the stored name and do not close. Start-type reasons ask and
            // close only on Yes. Any other reason throws.
            string caption = _textProvider.GetText("Editions.NewStart.Title");
            bool start = true;
            switch (changeEditionReason)
            {
                case ChangeEditionReason.Changed:
                case ChangeEditionReason.ActualEditionChanged:
                case ChangeEditionReason.Manually:
                    message = _textProvider.GetText("Editions.NewStart.Message.Info.Changed");
                    _dialogService.ShowMessageBox(message, caption, MessageBoxButton.OK, MessageBoxImage.Information);
                    break;
                case ChangeEditionReason.Deleted:
                case ChangeEditionReason.ActualEditionDeleted:
                    message = _textProvider.GetText("Editions.NewStart.Message.Info.Deleted");
                    _dialogService.ShowMessageBox(message, caption, MessageBoxButton.OK, MessageBoxImage.Information);
                    break;
                case ChangeEditionReason.LoadError:
                case ChangeEditionReason.ActualEditionLoadError:
                    message = _textProvider.GetText("Editions.NewStart.Message.Info.LoadError");
                    _dialogService.ShowMessageBox(message, caption, MessageBoxButton.OK, MessageBoxImage.Information);
                    _appSettings.ActualEdition = "";
                    start = false;
                    break;
                case ChangeEditionReason.Start:
                case ChangeEditionReason.EditionSwitched:
                case ChangeEditionReason.EditionsManager:
                    // An empty edition name means the product edition, which gets its own question
                    // text.
                    message = editionName == "" ? _textProvider.GetText("Editions.NewStart.Message.Question.WithoutEdition") : string.Format(_textProvider.GetText("Editions.NewStart.Message.Question"), editionName);
                    start = _dialogService.ShowMessageBox(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
                    break;
                default:
                    throw new EditionException("unknown NewStartReason");
            }

            if (start)
            {
                // The close parameters carry the start argument built from the target edition
                // name, so the next start can pick that edition.
                string args = EditionHelper.GetEditionStartArg(editionName);
                var parameters = new CloseParameters(true, new[] { args });

                TerminationService.Close(parameters);
            }
        }

        private void Shutdown()
        {
            // Closes without a start argument, unlike the close in SetActualEdition.
            TerminationService.Close(new CloseParameters(false, null));
        }

        public void StartUp()
        {
            // Authentication runs only when an edition is active, and then once for each
            // Authentication plug-in in list order.
            if (!IsSomeEditionEnable) return;

            foreach (PlugIn p in ActualEdition.PlugIns.Where(plugIn1 => plugIn1.Type == "Authentication"))
            {
                IAuthenticator authenticator = AssemblyHelper.CreateInstanse<IAuthenticator>(p.DllPath);
                // A plug-in that cannot be instantiated ends the application immediately, and any
                // remaining plug-ins are not tried.
                if (authenticator == null)
                {
                    Shutdown();
                    return;
                }
                var authenticationResult = authenticator.StartAuthentication(new EditionSettingsProvider(), Logger);
                // Only OK and Continue let startup proceed; every other result shuts the
                // application down and stops the loop.
                if (authenticationResult != AuthenticationResult.OK && authenticationResult != AuthenticationResult.Continue)
                {
                    Shutdown();
                    return;
                }
            }
        }
    }
}
