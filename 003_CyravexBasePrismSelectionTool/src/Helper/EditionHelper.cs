/*
 * Reads and writes edition definitions as XML files in an Editions folder beside the entry
 * assembly. Each edition has its own lower-cased subfolder, and ActualEdition.xml records which
 * edition is selected. Every path is built from GetMainEditionPath. LoadEditionFromFile and
 * SaveEditionInFile map an Edition's attributes and child sections to and from XML. The small
 * getters load an edition only to read one value, and they turn a load failure into null, an empty
 * string or false. Errors while reading or saving the actual edition, or while creating folders,
 * are shown in message boxes instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.IO;
using Cyravex.Person;
using Cyravex.Reflection;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Xml;

namespace Cyravex.Base.Prism.SelectionTool.Helper
{
    /// <summary>
    /// A static helper with no fields of its own. All state lives on disk and in the services
    /// resolved below, so its methods need no set-up call beyond a configured service locator.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Suppression is OK here.")]
    public static class EditionHelper
    {
        #region Services

        /// <summary>
        /// Resolved from the service locator on every access rather than cached, so each call uses
        /// whatever instance the container returns at that moment. The other three service
        /// properties work the same way.
        /// </summary>
        private static IAppSettings AppSettings
        {
            get
            {
                return ServiceLocator.Current.GetInstance<IAppSettings>();
            }
        }

        private static IDialogService DialogService
        {
            get
            {
                return ServiceLocator.Current.GetInstance<IDialogService>();
            }
        }

        private static IProductService ProductService
        {
            get
            {
                return ServiceLocator.Current.GetInstance<IProductService>();
            }
        }

        private static ITextProvider<string> TextProvider
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ITextProvider<string>>();
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns null when either argument is null or empty. Otherwise it joins the file name
        /// onto the edition folder, so "Demo" and "logo.png" give &lt;program
        /// folder&gt;\Editions\demo\logo.png.
        /// </summary>
        public static string GetChangedGraphicFullPath(string editionName, string fileName)
        {
            if (string.IsNullOrEmpty(editionName) || string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            var directoryName = GetEditionDirectoryPath(editionName);

            return Path.Combine(directoryName, fileName);
        }

        public static string GetChangedGraphicRelativePath(string editionName, string fileName)
        {
            if (string.IsNullOrEmpty(editionName) || string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            // Unlike GetEditionDirectoryPath, this keeps the edition name's case and has no base
            // folder, so "Demo" and "logo.png" give Editions\Demo\logo.png.
            return Path.Combine("Editions", editionName, fileName);
        }

        public static string GetCurrentEditionName(string editionRootPath = null)
        {
            try
            {
                // The optional argument is used directly as the path of the file to read, not as a
                // folder. Without it, the ActualEdition.xml in the main edition folder is read.
                var editionPath = string.IsNullOrEmpty(editionRootPath) ? GetActualEditionFilePath() : editionRootPath;

                if (!File.Exists(editionPath))
                {
                    // Thrown only to reach the catch below, so a missing file gets the same
                    // cleanup and message as a file that cannot be parsed.
                    throw new FileNotFoundException(editionPath);
                }

                var xFile = XElement.Load(editionPath);

                // Value is the combined text of the root element, which matches the single-text
                // document that SaveActualEdition writes. An empty root yields an empty string.
                return xFile.Value;
            }
            catch (Exception ex)
            {
                OnLoadActualEditionError(ex);
            }

            // Reached only after the error has been shown and the stored edition setting cleared,
            // so callers get an empty string instead of an exception.
            return string.Empty;
        }

        /// <summary>
        /// The error path of GetCurrentEditionName, on its own so that reading the edition needs no
        /// window type until an error is shown.
        /// </summary>
        private static void OnLoadActualEditionError(Exception ex)
        {
            ////wenn die Edition nicht gefunden wird, dann muss auch der Dateiname in der SelectionTool.config geloescht werden
            ////der User wird benachrichtigt
            AppSettings.ActualEdition = "";
            // The localized message is followed by a blank line and then the exception's own
            // message, so the user sees both the general problem and the concrete cause.
            var message = TextProvider.GetText("Editions.LoadActualEditionError.Message") + Environment.NewLine + Environment.NewLine + ex.Message;
            var caption = TextProvider.GetText("Editions.LoadActualEditionError.Title");
            DialogService.ShowMessageBox(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static string GetEditionDirectoryPath(string editionName)
        {
            var mainDirectory = GetMainEditionPath();

            // The folder name is lower-cased with the invariant culture, so "Demo" and "DEMO"
            // share one folder. A null name throws at ToLowerInvariant.
            return Path.Combine(mainDirectory, editionName.ToLowerInvariant());
        }

        public static string GetEditionFilePath(string editionName)
        {
            // Only the folder is lower-cased: "Demo" gives <program folder>\Editions\demo\Demo
            // followed by the XML extension constant.
            return Path.Combine(GetEditionDirectoryPath(editionName), editionName + FileConstants.Extensions.Xml);
        }

        public static string GetEditionStartArg(string editionName)
        {
            // The whole argument is wrapped in double quotes so that a name with spaces stays one
            // command-line argument. For example, "Demo" gives "-Edition:Demo" with the quotes
            // included.
            return "\"-Edition:" + editionName + "\"";
        }

        public static string GetMainEditionPath()
        {
            return Path.Combine(GetAssemblyLocation(), "Editions");
        }

        public static string GetOriginalGraphicFullPath(string relativePath)
        {
            ////Keine relativen Pfade sondern FULL PATH aus der BAL 
            if (relativePath.StartsWith("pack://"))
            {
                // Pack URIs are returned untouched instead of being joined to a folder.
                return relativePath;
            }

            // Other values are taken relative to the program folder; as with any Path.Combine, an
            // already rooted path comes back unchanged. A null argument throws at StartsWith
            // before this line.
            return Path.Combine(GetAssemblyLocation(), relativePath);
        }

        public static string GetSplashScreenHeaderColor(string editionName)
        {
            if (string.IsNullOrEmpty(editionName))
            {
                return null;
            }

            var editionFilePath = GetEditionFilePath(editionName);
            Edition edition;

            try
            {
                edition = LoadEditionFromFile(editionFilePath);
            }
            catch
            {
                // Any load failure, such as a missing or malformed edition file, yields an empty
                // string. An empty name yields null above, so callers can tell the two cases
                // apart.
                return string.Empty;
            }

            return edition.SplashScreenHeaderColor;
        }

        public static string GetSplashScreenPath(string editionName)
        {
            if (string.IsNullOrEmpty(editionName))
            {
                return null;
            }

            var editionFilePath = GetEditionFilePath(editionName);
            Edition edition;

            try
            {
                // The full edition is loaded, not only its attributes, because the splash screen
                // entry lives in the Graphics section.
                edition = LoadEditionFromFile(editionFilePath);
            }
            catch
            {
                return null;
            }

            // The first graphic whose id matches is used, and later entries with the same id are
            // ignored.
            var replaceGraphic = edition.Graphics.FirstOrDefault(graphic => graphic.GraphicTextId == "Edition.Graphics.Ids.SplashScreen");

            if (replaceGraphic == null)
            {
                return null;
            }

            // The changed file name is resolved against the edition folder. For example,
            // "splash.png" in edition "Demo" gives <program folder>\Editions\demo\splash.png.
            return Path.Combine(GetEditionDirectoryPath(editionName), replaceGraphic.ChangedGraphicFileName);
        }

        public static bool HasExclusiveSettings(string editionName)
        {
            if (string.IsNullOrEmpty(editionName) || editionName == "")
            {
                return false;
            }

            var editionFilePath = GetEditionFilePath(editionName);
            Edition edition;

            try
            {
                edition = LoadEditionFromFile(editionFilePath);
            }
            catch
            {
                // A missing or unreadable edition file counts as having no exclusive settings.
                // This matches the false default used when the attribute is absent.
                return false;
            }

            return edition.HasExclusiveSettings;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed. Suppression is OK here.")]
        public static Edition LoadEditionFromFile(string editionFilePath, bool loadOnlyConfig = false)
        {
            var ef = new Edition();
            // XElement.Load throws on a missing file or malformed XML. Nothing here catches it, so
            // each caller decides how to handle the failure.
            var xFile = XElement.Load(editionFilePath);

            // Attributes are read before the sections so that Name is already set when the PlugIns
            // section is processed, because AddPlugIns builds DLL paths from the edition name.
            ef.Name = xFile.GetAttributeValue("Name");
            ef.Author = xFile.GetAttributeValue("Author");
            ef.Description = xFile.GetAttributeValue("Description");
            ef.Version = xFile.GetAttributeValue("Version");
            ef.InternalVersion = xFile.GetAttributeValue("InternalVersion");
            ef.ModifiedDateTime = xFile.GetAttributeValue("ModifiedDateTime");
            // A boolean attribute that is missing or cannot be parsed falls back to the default
            // given here. The default is true for these three flags and false for the four set
            // below.
            ef.IsMlfbHiddenDefault = GetBoolValue(xFile, "IsMlfbHiddenDefault", true);
            ef.IsDeviceTypeHiddenDefault = GetBoolValue(xFile, "IsDeviceTypeHiddenDefault", true);
            ef.IsEditable = GetBoolValue(xFile, "IsEditable", true);
            ef.SplashScreenHeaderColor = xFile.GetAttributeValue("SplashScreenHeaderColor");
            ef.HasExclusiveSettings = GetBoolValue(xFile, "HasExclusiveSettings", false);
            ef.UseDevicePlaceholders = GetBoolValue(xFile, "UseDevicePlaceholders", false);
            ef.UpdateVersionXmlUrl = xFile.GetAttributeValue("UpdateVersionXmlUrl");
            ef.IsEghEdition = GetBoolValue(xFile, "IsEghEdition", false);
            ef.ExportTemplateFileName = xFile.GetAttributeValue("ExportTemplateFileName", string.Empty);
            ef.ExportPortraitTemplateFileName = xFile.GetAttributeValue("ExportPortraitTemplateFileName", string.Empty);
            ef.StatisticPrefix = xFile.GetAttributeValue("StatisticPrefix", string.Empty);

            // Each collection is emptied before filling, so the result holds exactly what the file
            // lists, whatever the Edition constructor may have added.
            ef.AppModules.Clear();
            ef.DeviceTypes.Clear();
            ef.Mlfbs.Clear();
            ef.Graphics.Clear();
            ef.Texts.Clear();
            ef.Contacts.Clear();
            ef.FeedbackTexts.Clear();
            ef.PlugIns.Clear();
            ef.FeedbackUrls.Clear();
            ef.StartAnimations.Clear();

            // With loadOnlyConfig, the caller gets every attribute but empty collections, and no
            // sections are parsed or plug-in paths resolved.
            if (loadOnlyConfig)
            {
                return ef;
            }

            // Sections are matched by element name in any order, and unknown names are skipped. A
            // section that appears twice adds its entries to the same collection.
            foreach (var xEdition in xFile.Elements())
            {
                switch (xEdition.Name.ToString())
                {
                    case "DeviceTypes":
                        AddElements(xEdition.Elements(), ef.DeviceTypes);
                        break;
                    case "Mlfbs":
                        AddElements(xEdition.Elements(), ef.Mlfbs);
                        break;
                    case "AppModules":
                        AddElements(xEdition.Elements(), ef.AppModules);
                        break;
                    case "Graphics":
                        foreach (var xGraphic in xEdition.Elements())
                        {
                            var textId = xGraphic.GetAttributeValue("GraphicTextId");
                            var changedFilePath = xGraphic.GetAttributeValue("ChangedGraphicFileName");
                            // Graphics are added without checks, so an entry that lacks either
                            // attribute still appears, holding whatever GetAttributeValue returned
                            // for it.
                            ef.Graphics.Add(new ReplaceGraphic(textId, changedFilePath));
                        }

                        break;
                    case "Contacts":
                        foreach (var xContact in xEdition.Elements())
                        {
                            // Each contact keeps the three attributes as read, and
                            // SaveEditionInFile writes the same attribute names back.
                            var contact = new Person.Person { Name = xContact.GetAttributeValue("ContactName"), EmailAddress = xContact.GetAttributeValue("ContactEmail"), Description = xContact.GetAttributeValue("ContactDescription") };
                            ef.Contacts.Add(contact);
                        }

                        break;
                    case "Texts":
                        AddTexts(xEdition.Elements(), ef.Texts);
                        break;
                    case "FeedbackTexts":
                        AddTexts(xEdition.Elements(), ef.FeedbackTexts);
                        break;
                    case "PlugIns":
                        AddPlugIns(xEdition.Elements(), ef);
                        break;
                    case "FeedbackUrls":
                        AddFeedbackUrls(xEdition.Elements(), ef);
                        break;
                    case "StartAnimations":
                        AddStartAnimations(xEdition.Elements(), ef);
                        break;
                }
            }

            return ef;
        }

        public static void SaveActualEdition(string actualEdition)
        {
            try
            {
                // The name becomes the text of a single root element, which GetCurrentEditionName
                // later reads back through Value.
                var actualEditionXml = new XElement("ActualEdition", actualEdition);
                var xDocument = new XDocument(actualEditionXml);
                // The main folder is created first, because XDocument.Save fails when the target
                // folder does not exist.
                CreateMainEditionDirectory();
                xDocument.Save(GetActualEditionFilePath());
            }
            catch (Exception ex)
            {
                // Failures are shown to the user and not rethrown. Because the method returns
                // nothing, callers cannot tell whether the selection was stored.
                var message = TextProvider.GetText("Editions.SaveActualEditionError.Message") + Environment.NewLine + Environment.NewLine + ex.Message;
                var caption = TextProvider.GetText("Editions.SaveActualEditionError.Title");

                DialogService.ShowMessageBox(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed. Suppression is OK here.")]
        public static void SaveEditionInFile(Edition edition)
        {
            // Attribute names mirror those read in LoadEditionFromFile, so a saved edition loads
            // back with the same values. XElement.SetAttributeValue leaves out any attribute whose
            // value is null.
            var editionXml = new XElement("Edition");
            editionXml.SetAttributeValue("Name", edition.Name);
            editionXml.SetAttributeValue("Author", edition.Author);
            editionXml.SetAttributeValue("Description", edition.Description);
            editionXml.SetAttributeValue("Version", edition.Version);
            editionXml.SetAttributeValue("InternalVersion", edition.InternalVersion);
            editionXml.SetAttributeValue("ModifiedDateTime", edition.ModifiedDateTime);
            // Booleans are written as "True" or "False", which bool.TryParse in GetBoolValue
            // accepts in any letter case.
            editionXml.SetAttributeValue("IsMlfbHiddenDefault", edition.IsMlfbHiddenDefault);
            editionXml.SetAttributeValue("IsDeviceTypeHiddenDefault", edition.IsDeviceTypeHiddenDefault);
            editionXml.SetAttributeValue("IsEditable", edition.IsEditable);
            editionXml.SetAttributeValue("SplashScreenHeaderColor", edition.SplashScreenHeaderColor);
            editionXml.SetAttributeValue("HasExclusiveSettings", edition.HasExclusiveSettings);
            editionXml.SetAttributeValue("UseDevicePlaceholders", edition.UseDevicePlaceholders);
            editionXml.SetAttributeValue("UpdateVersionXmlUrl", edition.UpdateVersionXmlUrl);
            editionXml.SetAttributeValue("IsEghEdition", edition.IsEghEdition);
            editionXml.SetAttributeValue("ExportTemplateFileName", edition.ExportTemplateFileName);
            editionXml.SetAttributeValue("ExportPortraitTemplateFileName", edition.ExportPortraitTemplateFileName);
            editionXml.SetAttributeValue("StatisticPrefix", edition.StatisticPrefix);

            var deviceTypesElement = new XElement("DeviceTypes");

            foreach (var device in edition.DeviceTypes)
            {
                // Entries whose IsHidden is null are left out, so an entry loaded without a valid
                // IsHidden attribute is dropped on the next save. The Mlfbs and AppModules loops
                // below follow the same rule.
                if (device.IsHidden == null)
                {
                    continue;
                }

                var xDevice = new XElement("DeviceType", device.Object);
                xDevice.SetAttributeValue("IsHidden", device.IsHidden.Value);
                deviceTypesElement.Add(xDevice);
            }

            editionXml.Add(deviceTypesElement);

            var mlfbsFilterElements = new XElement("Mlfbs");

            foreach (var mlfb in edition.Mlfbs)
            {
                if (mlfb.IsHidden == null)
                {
                    continue;
                }

                var xMlfb = new XElement("Mlfb", mlfb.Object);
                xMlfb.SetAttributeValue("IsHidden", mlfb.IsHidden.Value);
                mlfbsFilterElements.Add(xMlfb);
            }

            editionXml.Add(mlfbsFilterElements);

            var graphicsElements = new XElement("Graphics");

            foreach (var graphicAttribute in edition.Graphics)
            {
                var xGraphic = new XElement("Graphic");
                xGraphic.SetAttributeValue("GraphicTextId", graphicAttribute.GraphicTextId);
                xGraphic.SetAttributeValue("ChangedGraphicFileName", graphicAttribute.ChangedGraphicFileName);
                graphicsElements.Add(xGraphic);
            }

            editionXml.Add(graphicsElements);

            var textsElements = new XElement("Texts");

            // Texts are written as they are, but AddTexts drops any entry with an empty id,
            // language or value when reading. Such entries therefore do not survive a save and
            // reload.
            foreach (var textAttribute in edition.Texts)
            {
                var xText = new XElement("Text");
                xText.SetAttributeValue("TextId", textAttribute.TextId);
                xText.SetAttributeValue("Language", textAttribute.Language);
                xText.SetAttributeValue("TextValue", textAttribute.TextValue);
                textsElements.Add(xText);
            }

            editionXml.Add(textsElements);

            var appModuleFilterElements = new XElement("AppModules");

            foreach (var module in edition.AppModules)
            {
                if (module.IsHidden == null)
                {
                    continue;
                }

                var xAppModule = new XElement("AppModule", module.Object);
                xAppModule.SetAttributeValue("IsHidden", module.IsHidden.Value);
                appModuleFilterElements.Add(xAppModule);
            }

            editionXml.Add(appModuleFilterElements);

            var contactsElements = new XElement("Contacts");

            foreach (var contact in edition.Contacts)
            {
                var xContact = new XElement("Contact");
                xContact.SetAttributeValue("ContactName", contact.Name);
                xContact.SetAttributeValue("ContactEmail", contact.EmailAddress);
                xContact.SetAttributeValue("ContactDescription", contact.Description);
                contactsElements.Add(xContact);
            }

            editionXml.Add(contactsElements);

            var feedbackTextsElements = new XElement("FeedbackTexts");

            foreach (var textAttribute in edition.FeedbackTexts)
            {
                var xText = new XElement("Text");
                xText.SetAttributeValue("TextId", textAttribute.TextId);
                xText.SetAttributeValue("Language", textAttribute.Language);
                xText.SetAttributeValue("TextValue", textAttribute.TextValue);
                feedbackTextsElements.Add(xText);
            }

            editionXml.Add(feedbackTextsElements);

            var plugInsElements = new XElement("PlugIns");

            foreach (var plugIn in edition.PlugIns)
            {
                var xPlugIn = new XElement("PlugIn");
                xPlugIn.SetAttributeValue("PlugInName", plugIn.Name);
                // Only the file name of the plug-in DLL is stored, and AddPlugIns rebuilds the
                // full path from the edition folder on load. For edition "Demo", C:\Tools\plug.dll
                // is saved as plug.dll and loads as <program folder>\Editions\demo\plug.dll.
                // FileInfo throws if DllPath is null or empty.
                var fi = new System.IO.FileInfo(plugIn.DllPath);
                xPlugIn.SetAttributeValue("PlugInDll", fi.Name);
                xPlugIn.SetAttributeValue("PlugInType", plugIn.Type);
                plugInsElements.Add(xPlugIn);
            }

            editionXml.Add(plugInsElements);

            var feedbackUrlsElements = new XElement("FeedbackUrls");

            foreach (var feedbackUrl in edition.FeedbackUrls)
            {
                var xFeedbackUrls = new XElement("FeedbackUrl")
                {
                    Value = feedbackUrl
                };

                feedbackUrlsElements.Add(xFeedbackUrls);
            }

            editionXml.Add(feedbackUrlsElements);

            var startAnimationsElements = new XElement("StartAnimations");

            foreach (var startAnimation in edition.StartAnimations)
            {
                var xStartAnimation = new XElement("StartAnimation");
                xStartAnimation.SetAttributeValue("Name", startAnimation.Name);
                // The animation's GraphicPath is stored under the attribute name GraphicName,
                // which AddStartAnimations passes back into the same constructor argument.
                xStartAnimation.SetAttributeValue("GraphicName", startAnimation.GraphicPath);
                var textsElement = new XElement("Texts");

                foreach (var animationText in startAnimation.Texts)
                {
                    // Animation texts are saved without a TextId. On load, AddStartAnimations
                    // gives each of them the animation's name as its id.
                    var xAnimationText = new XElement("Text");
                    xAnimationText.SetAttributeValue("Language", animationText.Language);
                    xAnimationText.SetAttributeValue("TextValue", animationText.TextValue);
                    textsElement.Add(xAnimationText);
                }

                xStartAnimation.Add(textsElement);
                startAnimationsElements.Add(xStartAnimation);
            }

            editionXml.Add(startAnimationsElements);

            var xDocument = new XDocument(editionXml);
            // The target path comes from edition.Name, and the edition folder is not created here.
            // XDocument.Save fails if that folder is missing, so it must already exist, for
            // example through CreateMainEditionDirectoryAndEditionDirectory. An existing file is
            // overwritten.
            var filePath = GetEditionFilePath(edition.Name);
            xDocument.Save(filePath);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Adds one hideable entry per element, using the element's text as the object. IsHidden is
        /// true or false when the attribute parses, and null when it is missing or not a boolean.
        /// An entry that the set considers equal to an existing one is not added again.
        /// </summary>
        private static void AddElements(IEnumerable<XElement> elements, ISet<HideableBusinessObject> hiddenObjects)
        {
            foreach (var xElement in elements)
            {
                bool isHidden;
                var hideableObject = bool.TryParse(xElement.GetAttributeValue("IsHidden"), out isHidden)
                                                 ? new HideableBusinessObject(xElement.Value, isHidden)
                                                 : new HideableBusinessObject(xElement.Value, null);
                hiddenObjects.Add(hideableObject);
            }
        }

        private static void AddPlugIns(IEnumerable<XElement> elements, Edition edition)
        {
            foreach (var xElement in elements)
            {
                var plugInName = xElement.GetAttributeValue("PlugInName");
                var plugInDll = xElement.GetAttributeValue("PlugInDll");
                var plugInType = xElement.GetAttributeValue("PlugInType");
                // The stored DLL name is joined to the folder of the edition being loaded. This
                // relies on LoadEditionFromFile having set Name first.
                var plugInDllPath = Path.Combine(GetEditionDirectoryPath(edition.Name), plugInDll);

                edition.PlugIns.Add(new PlugIn(plugInName, plugInDllPath, plugInType));
            }
        }

        private static void AddFeedbackUrls(IEnumerable<XElement> elements, Edition edition)
        {
            foreach (var xFeedbackUrl in elements)
            {
                // Each FeedbackUrl element contributes its text, which matches SaveEditionInFile
                // writing each URL as element content.
                edition.FeedbackUrls.Add(xFeedbackUrl.Value);
            }
        }

        private static void AddStartAnimations(IEnumerable<XElement> elements, Edition edition)
        {
            foreach (var xElement in elements)
            {
                var name = xElement.GetAttributeValue("Name");
                var graphicName = xElement.GetAttributeValue("GraphicName");

                // An animation without a name or a graphic name is skipped entirely, including its
                // texts.
                if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(graphicName))
                {
                    continue;
                }

                var startAnimation = new StartAnimation(name, graphicName);

                // The Texts child is optional; without it, the animation is added with no
                // translations.
                var xTexts = xElement.Element("Texts");

                if (xTexts != null)
                {
                    foreach (var xText in xTexts.Elements())
                    {
                        var language = xText.GetAttributeValue("Language");
                        var textValue = xText.GetAttributeValue("TextValue");
                        // Each translation takes the animation's name as its text id, because
                        // saved animation texts carry no TextId.
                        var translation = new Translation(name, language, textValue);
                        startAnimation.Texts.Add(translation);
                    }
                }

                edition.StartAnimations.Add(startAnimation);
            }
        }

        private static void AddTexts(IEnumerable<XElement> elements, ISet<Translation> texts)
        {
            foreach (var xText in elements)
            {
                var textId = xText.GetAttributeValue("TextId");
                var language = xText.GetAttributeValue("Language");
                var textValue = xText.GetAttributeValue("TextValue");

                // An entry is kept only when id, language and value are all non-empty. Duplicates
                // are resolved by the set's own equality.
                if (!string.IsNullOrEmpty(textId) && !string.IsNullOrEmpty(language) && !string.IsNullOrEmpty(textValue))
                {
                    texts.Add(new Translation(textId, language, textValue));
                }
            }
        }

        private static void CreateEditionDirectory(string editionName, string oldName)
        {
            var editionDirectoryPath = GetEditionDirectoryPath(editionName);
            if (!Directory.Exists(editionDirectoryPath))
            {
                Directory.CreateDirectory(editionDirectoryPath);
            }
            else
            {
                // An existing folder counts as an error only when no old name is given. With an
                // old name, the existing folder is accepted as is.
                if (string.IsNullOrEmpty(oldName))
                {
                    // The localized text is a format string whose first placeholder receives the
                    // edition name.
                    throw new EditionException(string.Format(TextProvider.GetText("Editions.EditionAlreadyExists"), editionName));
                }
            }
        }

        private static void CreateMainEditionDirectory()
        {
            var mainEditionPath = GetMainEditionPath();
            if (!Directory.Exists(mainEditionPath))
            {
                Directory.CreateDirectory(mainEditionPath);
            }
        }

        /// <summary>
        /// Returns true once both folders have been created or found acceptable. It returns false
        /// after showing a message when creation fails, or when CreateEditionDirectory rejects a
        /// new name whose folder already exists.
        /// </summary>
        public static bool CreateMainEditionDirectoryAndEditionDirectory(string editionName, string oldName)
        {
            try
            {
                CreateMainEditionDirectory();
                CreateEditionDirectory(editionName, oldName);

                return true;
            }
            catch (Exception ex)
            {
                // The edition name fills the format placeholder, and the exception message follows
                // after a blank line.
                var message = string.Format(TextProvider.GetText("Editions.SaveError.Message"), editionName) + Environment.NewLine + Environment.NewLine + ex.Message;
                var caption = TextProvider.GetText("Editions.SaveError.Title");
                DialogService.ShowMessageBox(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);

                return false;
            }
        }

        private static string GetActualEditionFilePath()
        {
            return Path.Combine(GetMainEditionPath(), "ActualEdition.xml");
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Suppression is OK here.")]
        public static IEnumerable<string> GetAllMlfbWithoutPseudoArticle()
        {
            // Both lists use the same filter mode. The second list holds the members of the
            // PseudoArticle group, with a null first argument as given.
            var mlfbsComplete = ProductService.GetAllMlfb(EditionsFilterMode.OnlyMlfbsWithDifferences);
            var mlfbsWithPseudoDevice = ProductService.GetArticleGroupMembers(null, EditionsFilterMode.OnlyMlfbsWithDifferences, new[] { "PseudoArticle" });

            // Except returns each remaining value only once and runs lazily, so the subtraction
            // happens when the caller enumerates the result.
            return mlfbsComplete.Except(mlfbsWithPseudoDevice);
        }

        private static string GetAssemblyLocation()
        {
            // Every edition path starts from the folder of the entry assembly, not from the
            // current working directory.
            return Path.GetDirectoryName(AssemblyHelper.GetEntryAssembly().Location);
        }

        private static bool GetBoolValue(XElement edition, string property, bool defaultValue)
        {
            bool result;
            // bool.TryParse fails on null, empty or non-boolean text, so a missing attribute and a
            // value such as "yes" both produce defaultValue.
            if (!bool.TryParse(edition.GetAttributeValue(property), out result))
            {
                result = defaultValue;
            }

            return result;
        }

        #endregion
    }
}
