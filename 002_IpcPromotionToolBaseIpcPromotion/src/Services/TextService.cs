/*
 * Provides localized texts for the IPC promotion tool from an in-memory text cache and, in the
 * headquarters version, from translations held in the change-set graph. The constructor fills the
 * cache from the product and program translation XML files, keyed by text id, language and text
 * type ("Product" or "Program"). Lookups such as GetText, GetAllTexts and GetTextsLanguage read
 * the cache first and then the change-set graph. CSV export builds a six-column table (type, id,
 * context, German, English, texts language). CSV import checks each row against the current texts
 * and then adds, updates or removes translations in the change-set graph before setting its texts
 * language.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml.Linq;
using IpcPromotionTool.Base.IpcPromotionTool.Settings;
using Business.ProductDefinition.Extension.Structure;
using Base.Windows.Services.Exceptions;
using Cyravex;
using Cyravex.Base.Text;
using Cyravex.Base.Locale;
using Cyravex.Base.SelectionTool;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Business.ProductDefinition;
using Cyravex.Graph;
using Cyravex.IO;
using Cyravex.Windows;
using Business.ProductDefinition.Extension.Helper;
using Cyravex.Base.Services;
using Cyravex.Base.Settings;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Article;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Collections.Generic;
using Cyravex.Data;
using Cyravex.Text;
using Cyravex.Xml;

namespace IpcPromotionTool.Base.IpcPromotionTool.Services
{
    public class TextService : ITextService
    {
        /// <summary>
        /// Must match the six columns built by GetCsvColumns and the row indexes 0 to 5 used by
        /// import and export; ImportTextsAsCsv rejects any file with a different column count.
        /// </summary>
        private const int CsvColumnsCount = 6;
        private const string Text = "Text";
        private const string Id = "TextId";
        /// <summary>
        /// Differs from Id only in casing: Id ("TextId") is the attribute read from the translation
        /// files, while this one ("TextID") is the attribute written by ExportInFile.
        /// </summary>
        private const string TextId = "TextID";
        private const string Translation = "Translation";
        private const string Language = "Language";
        private const string TextLanguage = "TextLanguage";
        public const string De = "de";
        public const string En = "en";
        private const string TextValue = "TextValue";

        /// <summary>
        /// Resource keys, not display texts; the CSV keys are passed to _textAppComponent.GetText
        /// and then used as format strings for import error messages.
        /// </summary>
        public const string LanguageNotValid = "TextModule.LanguageNotValid";
        public const string Error = "TextModule.Error";
        private const string ColumnCountError = "TextModule.CSV.ColumnCountError";
        private const string TextIdNotFound = "TextModule.CSV.TextIdNotFound";
        private const string GermanTextNotFound = "TextModule.CSV.GermanTextNotFound";
        private const string GermanTextChanged = "TextModule.CSV.GermanTextChanged";
        private const string EnglishTextChanged = "TextModule.CSV.EnglishTextChanged";
        private const string TextTypeChanged = "TextModule.CSV.TextTypeChanged";
        private const string InformationOptionText = "TextModule.InformationOption";

        private readonly IAppSettings _appSettings;
        private readonly ICacheAppComponent _cacheAppComponent;
        private readonly IChangeSetGraph _changeSetGraph;
        private readonly ICsvService _csvService;
        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly ITextAppComponent _textAppComponent;

        public TextService(IAppSettings appSettings, ICacheAppComponent cacheAppComponent, IChangeSetGraph changeSetGraph, ILocaleAppComponent localeAppComponent, ICsvService csvService, ITextAppComponent textAppComponent)
        {
            _appSettings = appSettings;
            _cacheAppComponent = cacheAppComponent;
            _changeSetGraph = changeSetGraph;
            _localeAppComponent = localeAppComponent;
            _csvService = csvService;
            _textAppComponent = textAppComponent;
            // Loading runs during construction, so a missing or malformed translation file makes
            // the constructor throw a TextServiceException.
            LoadFilesInCache();
        }

        /// <summary>
        /// Compares after stripping every CR and LF, so "a\r\nb" equals "ab"; line-break
        /// differences introduced by a CSV round trip are not reported as changes.
        /// </summary>
        private static bool AreTextsEqual(string text1, string text2)
        {
            text1 = text1.Replace("\r", "");
            text1 = text1.Replace("\n", "");
            text2 = text2.Replace("\r", "");
            text2 = text2.Replace("\n", "");
            return text1 == text2;
        }

        /// <summary>
        /// Removes the whole Text element, with all its translations, whose TextId attribute
        /// matches, then saves the developer program translation file. It throws if no such element
        /// exists, and in that case the file is not saved.
        /// </summary>
        private void DeleteProgramTextFromFile(string textId)
        {
            var filePath = _appSettings.DeveloperProgramTextTranslationPath;
            var xDocument = XElement.Load(filePath);
            var xText = xDocument.Elements(Text).FirstOrDefault(text => text.GetAttributeValue(Id) == textId);
            if (xText == null)
                throw new TextServiceException("textId = '" + textId + "' is not exist");
            xText.RemoveAll();
            xText.Remove();
            xDocument.Save(filePath);
        }

        /// <summary>
        /// Removes every cached "Program" entry for the id, whatever its language; "Product"
        /// entries with the same id stay.
        /// </summary>
        private void DeleteTextFromCache(string textId)
        {
            foreach (var key in _cacheAppComponent.IpcTextCache.CacheKeys.Where(key => key.TextId == textId && key.TextType == "Program"))
            {
                _cacheAppComponent.IpcTextCache.RemoveValue(key);
            }
        }

        /// <summary>
        /// Writes one TextValue element per cached "Program" entry in the given language, under a
        /// Texts root that carries the language as an attribute.
        /// </summary>
        private void ExportInFile(string destinationPath, string language)
        {
            var textsElements = _cacheAppComponent.IpcTextCache.CacheKeys.Where(key=>key.TextType == "Program" && key.Language == language).Select(key=>new XElement(TextValue, new XAttribute(TextId, key.TextId), _cacheAppComponent.IpcTextCache.GetKeyValue(key)));
            var xmlTranslatedTexts = new XDocument(new XDeclaration("1.0", "UTF-8", null), new XElement("Texts", new XAttribute(TextLanguage, language), textsElements));
            xmlTranslatedTexts.Save(destinationPath);
        }

        /// <summary>
        /// Builds one row per text id from GetAllTextsAsDictionary, using the column names from
        /// GetCsvColumns so that ExportTextsAsCsv can later read cells by those same names.
        /// </summary>
        private DataTable GetAllTextsAsDataTable(IIpcService ipcService)
        {
            var dataTable = new DataTable();
            foreach (var columnName in GetCsvColumns())
            {
                dataTable.Columns.Add(columnName, typeof (string));
            }
            var graphs = GetAllGraphsAsDictionary(ipcService);
            foreach (var pair in GetAllTextsAsDictionary())
            {
                // A language that has no entry gives an empty cell rather than a missing one, so
                // every row always has six values.
                var germanText = pair.Value.FirstOrDefault(t => t.LanguageCode == De);
                var englishText = pair.Value.FirstOrDefault(t => t.LanguageCode == En);
                var textsText = pair.Value.FirstOrDefault(t => t.LanguageCode == GetTextsLanguage());
                // The text type comes from the first element of the group; the row's context
                // column depends on it through GetUserTextId.
                var typeText = pair.Value.ToList()[0].TextTargetType;
                var newRow = dataTable.NewRow();
                newRow[0] = typeText;
                newRow[1] = pair.Key;
                // For "Product" texts this turns the raw id into a readable path through the
                // product graph, for example group->list->value.
                newRow[2] = GetUserTextId(typeText, pair.Key, graphs);
                newRow[3]=germanText != null ? germanText.Translation : string.Empty;
                newRow[4] = englishText != null ? englishText.Translation : string.Empty;
                newRow[5] = textsText != null ? textsText.Translation : string.Empty;
                dataTable.Rows.Add(newRow);
            }
            return dataTable;
        }

        /// <summary>
        /// Five of the headers are localized texts, and the sixth is the current texts language
        /// code, such as "fr". Import reads the new language from that last header.
        /// </summary>
        private IEnumerable<string> GetCsvColumns()
        {
            return new List<string>
            {
                _textAppComponent.GetText("TextModule.TextType"),
                _textAppComponent.GetText("TextModule.TextId"),
                _textAppComponent.GetText("TextModule.Context"),
                _textAppComponent.GetText("TextModule.BaseLanguage.German"),
                _textAppComponent.GetText("TextModule.BaseLanguage.English"),
                GetTextsLanguage()
            };
        }

        /// <summary>
        /// Expects a root whose children are text elements carrying a TextId attribute, each
        /// holding translation elements with Language and TextValue attributes. Translations with
        /// an empty value are not cached.
        /// </summary>
        private void LoadFileInCache(string textFilePath, string textType)
        {
            try
            {
                var xdoc = XElement.Load(textFilePath);
                foreach (var text in xdoc.Elements())
                {
                    foreach (var translation in text.Elements())
                    {
                        // A missing attribute causes a NullReferenceException here, which the
                        // catch below turns into a TextServiceException.
                        var key = new TextKey(text.Attribute(Id).Value, translation.Attribute(Language).Value, textType);
                        var value = translation.Attribute(TextValue).Value;
                        if (!string.IsNullOrEmpty(value))
                        {
                            _cacheAppComponent.IpcTextCache.Add(key, value);
                        } 
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message of the caught exception is kept, not the exception itself, and
                // the file path is added so the failing file can be identified.
                throw new TextServiceException(string.Format("Error loading file: '{0}'\r\nInternal Message: '{1}'", textFilePath, ex.Message));
            }
        }

        /// <summary>
        /// The cache is cleared first, so reloading never mixes in stale entries. Product and
        /// program texts with the same id coexist because their keys differ in text type.
        /// </summary>
        private void LoadFilesInCache()
        {
            _cacheAppComponent.IpcTextCache.Clear();
            LoadFileInCache(_appSettings.ProductTextTranslationPath, "Product");
            LoadFileInCache(_appSettings.ProgramTextTranslationPath, "Program");
        }

        /// <summary>
        /// In edit mode the text and its German translation must already exist. In add mode the
        /// German translation must not exist yet, and the text element is created if it is missing.
        /// </summary>
        private void SaveGermanProgramTextToFile(string textId, string textValue, bool isEdit)
        {
            var filePath = _appSettings.DeveloperProgramTextTranslationPath;
            var xDocument = XElement.Load(filePath);
            var xText = xDocument.Elements(Text).FirstOrDefault(text => text.GetAttributeValue(Id) == textId);
            if (isEdit && xText == null)
                throw new TextServiceException("textId = '" + textId + "' is not exist");
            // Reached only in add mode, because edit mode has already thrown when the element is
            // missing.
            if (xText == null)
            {
                xText = new XElement(Text);
                xText.SetAttributeValue(Id, textId);
                xDocument.Add(xText);
            }
            var germanXTranslation = xText.Elements(Translation).FirstOrDefault(translation => translation.GetAttributeValue(Language) == De);
            if(isEdit)
            {
                if(germanXTranslation == null)
                    throw new TextServiceException("textId = '" + textId + "' language = 'de' is not exist");
                germanXTranslation.SetAttributeValue(TextValue, textValue);
            }
            else
            {
                if(germanXTranslation != null)
                    throw new TextServiceException("textId = '" + textId + "' has already language = 'de'");
                germanXTranslation = new XElement(Translation);
                germanXTranslation.SetAttributeValue(Language, De);
                germanXTranslation.SetAttributeValue(TextValue, textValue);
                xText.Add(germanXTranslation);
            }
            // After any German change, an existing English translation is deleted, so the file no
            // longer holds English for that text.
            var englishXTranslation = xText.Elements(Translation).FirstOrDefault(translation => translation.GetAttributeValue(Language) == En);
            if (englishXTranslation != null)
            {
                englishXTranslation.RemoveAll();
                englishXTranslation.Remove();
            }
            xDocument.Save(filePath);
        }

        /// <summary>
        /// Mirrors SaveGermanProgramTextToFile in the cache: the German "Program" entry is set to
        /// the new value and any English entry for the id is dropped.
        /// </summary>
        private void SaveGermanTextToCache(string textId, string textValue, bool isEdit)
        {
            var key = new TextKey(textId, De, "Program");
            // In edit mode the old German value is removed first, so the Add below does not meet
            // an existing key.
            if (isEdit)
            {
                _cacheAppComponent.IpcTextCache.RemoveValue(key);
            }
            _cacheAppComponent.IpcTextCache.Add(key, textValue);
            key = new TextKey(textId, En, "Program");
            if (_cacheAppComponent.IpcTextCache.ContainsKey(key))
            {
                _cacheAppComponent.IpcTextCache.RemoveValue(key);
            }
        }

        /// <summary>
        /// Loads the family structure from the CAPD file, then the structure of each IPC type it
        /// lists, and maps every node id to the node and its type graph. When several type graphs
        /// share a node id, the first graph wins. Type structures that are not
        /// IProductDefinitionGraph are dropped by OfType.
        /// </summary>
        public Dictionary<string, Tuple<IXNode, IProductDefinitionGraph>> GetAllGraphsAsDictionary(IIpcService ipcService)
        {
            var familyGraph = ipcService.GetIpcFamilyStructure(_appSettings.IpcCapdFilePath,true) as IProductDefinitionGraph;
            var typeGraphs = ipcService.GetIpcTypes(familyGraph)
                .Select(type => ipcService.GetIpcTypeStructure(type.Name, _appSettings.IpcCapdFilePath, true))
                .OfType<IProductDefinitionGraph>().ToList();
            var ipcTypeGraphs = new Dictionary<string, Tuple<IXNode, IProductDefinitionGraph>>();
            foreach (var graph in typeGraphs)
            {
                foreach (var node in graph.Nodes)
                {
                    if(!ipcTypeGraphs.ContainsKey(node.Id))
                        ipcTypeGraphs.Add(node.Id,new Tuple<IXNode,IProductDefinitionGraph>(node,graph));
                }
            }
            return ipcTypeGraphs;
        }

        /// <summary>
        /// A null or empty id gives an empty list. Cache entries come first, followed in the
        /// headquarters version by matching change-set translations, so callers using
        /// FirstOrDefault per language prefer the cached value.
        /// </summary>
        public IEnumerable<TranslatedTextElement> GetAllTexts(string textId)
        {
            if (string.IsNullOrEmpty(textId))
                return new List<TranslatedTextElement>();
            var translatedTexts = new List<TranslatedTextElement>();
            foreach (var key in _cacheAppComponent.IpcTextCache.CacheKeys.Where(key => key.TextId == textId))
            {
                var value = _cacheAppComponent.IpcTextCache.GetKeyValue(key);
                if (value != null)
                {
                    translatedTexts.Add(new TranslatedTextElement(key.TextId, value, key.Language,
                        key.TextType));
                }
            }
            // Change-set translations are appended without removing cache entries of the same
            // language, so one language can appear twice in the result.
            if (_appSettings.IsHeadquaterVersion)
            {
                translatedTexts.AddRange(TextsHelper.GetTranslatedTextElements(_changeSetGraph,
                    translatedText => translatedText.TextProperty == textId));
            }
            return translatedTexts;
        }

        /// <summary>
        /// Groups all cache keys by text id and adds the change-set translations for each id in the
        /// headquarters version. Ids found only in the change-set graph get no entry in the result.
        /// </summary>
        public Dictionary<string, IEnumerable<TranslatedTextElement>> GetAllTextsAsDictionary()
        {
            var dictionary = new Dictionary<string, IEnumerable<TranslatedTextElement>>();
            foreach (var textKeysGroupedByTextId in _cacheAppComponent.IpcTextCache.CacheKeys.GroupBy(item=>item.TextId))
            {
                var translatedTextElements = new List<TranslatedTextElement>();
                translatedTextElements.Add(textKeysGroupedByTextId.Select(textKey =>
                    new TranslatedTextElement(textKey.TextId,
                        _cacheAppComponent.IpcTextCache.GetKeyValue(textKey), textKey.Language,
                        textKey.TextType)));
                if (_appSettings.IsHeadquaterVersion)
                {
                    translatedTextElements.AddRange(TextsHelper.GetTranslatedTextElements(_changeSetGraph,
                        translatedText => translatedText.TextProperty == textKeysGroupedByTextId.Key));
                }
                dictionary.Add(textKeysGroupedByTextId.Key, translatedTextElements);
            }
            return dictionary;
        }

        /// <summary>
        /// In this class these public file operations always throw TextServiceException; none of
        /// them writes to any file.
        /// </summary>
        public void ExportProgramTexts(string destinationPath)
        {
            throw new TextServiceException("ExportProgramTexts is allowed only in DEBUG mode");
        }

        public void ImportProgramTexts(string importFilePath)
        {
            throw new TextServiceException("ImportProgramTexts is allowed only in DEBUG mode");
        }

        public void DeleteProgramText(string textId)
        {
            throw new TextServiceException("DeleteProgramText is allowed only in DEBUG mode");
        }

        /// <summary>
        /// Tries the requested culture's two-letter code, then English, then German, and returns
        /// the first non-empty translation. If none is found and the id lacks the "Ipt." prefix, it
        /// retries once with the prefix. For example, "Save" with fr-FR checks fr, en and de for
        /// "Save", then does the same for "Ipt.Save", and returns null if that also fails.
        /// </summary>
        public string GetText(string id, CultureInfo culture)
        {
            if (String.IsNullOrWhiteSpace(id))
            {
                throw new ArgumentNullException("id");
            }

            if (culture == null)
            {
                throw new ArgumentNullException("culture");
            }

            var tempTexts = GetAllTexts(id).ToList();
            var translatedText = tempTexts.FirstOrDefault(item => item.LanguageCode == culture.TwoLetterISOLanguageName);
            if (null != translatedText && !String.IsNullOrEmpty(translatedText.Translation))
            {
                return translatedText.Translation;
            }
            translatedText = tempTexts.FirstOrDefault(item => item.LanguageCode == En);
            if (null != translatedText && !String.IsNullOrEmpty(translatedText.Translation))
            {
                return translatedText.Translation;
            }
            translatedText = tempTexts.FirstOrDefault(item => item.LanguageCode == De);
            if (null != translatedText && !String.IsNullOrEmpty(translatedText.Translation))
            {
                return translatedText.Translation;
            }
            // The recursive call always starts with "Ipt.", so the retry happens at most once.
            if (!id.StartsWith("Ipt."))
            {
                return GetText("Ipt." + id, culture);
            }
            return null;
        }

        /// <summary>
        /// Prefers the language stored on the change-set texts root when it has at least two
        /// characters. Otherwise it takes the first cached language that is not any supported
        /// culture's two-letter code, and returns an empty string if none is found.
        /// </summary>
        public string GetTextsLanguage()
        {
            var textsRootElement = TextsHelper.GetTextsRootElement(_changeSetGraph);
            if (null != textsRootElement && textsRootElement.Language.Length >= 2)
            {
                return textsRootElement.Language;
            }
            var supportedCultures = _localeAppComponent.SupportedCulturesPreview;
            // If SupportedCulturesPreview is empty, All is true for every key, so the first cached
            // key's language is returned whatever it is.
            var textKey = _cacheAppComponent.IpcTextCache.CacheKeys.FirstOrDefault(ck=>supportedCultures.All(sC=>sC.TwoLetterISOLanguageName != ck.Language));
            if (textKey == null || textKey.Language.Length < 2)
            {
                return string.Empty;
            }
            return textKey.Language;
        }

        /// <summary>
        /// For example, "fr" is valid, while "de", "en", "f" and whitespace are not, because German
        /// and English are the base languages.
        /// </summary>
        public bool IsTextsLanguageValid(string language)
        {
            return !string.IsNullOrWhiteSpace(language) && language.Length >= 2 && language != De && language != En;
        }

        /// <summary>
        /// The texts language is set before the changed texts are saved to the change-set graph.
        /// </summary>
        public void SaveChangedTexts(IEnumerable<TranslatedTextElement> changedLanguageTexts, string language)
        {
            TextsHelper.SetTextsLanguage(_changeSetGraph,language);
            TextsHelper.SaveChangedTexts(_changeSetGraph,changedLanguageTexts.ToArray());
        }

        public void SaveGermanProgramText(string textId, string textValue, bool isEdit)
        {
            throw new TextServiceException("SaveProgramText is allowed only in DEBUG mode");
        }

        /// <summary>
        /// Non-product texts keep their id unchanged. For product ids, any part from the first dot
        /// onward is kept as a suffix: "N12.Desc" looks up node "N12" and appends ".Desc" to the
        /// node's display path. Ids whose node is not in the dictionary come back unchanged.
        /// </summary>
        public string GetUserTextId(string textType, string textId, Dictionary<string, Tuple<IXNode, IProductDefinitionGraph>> ipcTypeGraphs)
        {
            if (textType != "Product")
                return textId;
            // Remove(0, pointPosition) keeps the dot itself in the suffix, and
            // Remove(pointPosition) leaves only the node id.
            var pointPosition = textId.IndexOf('.');
            var postfix = string.Empty;
            if (pointPosition >= 0)
            {
                postfix = textId.Remove(0, pointPosition);
                textId = textId.Remove(pointPosition);
            }
            var nodeGraph = ipcTypeGraphs.GetKeyValue(textId);
            if (nodeGraph == null)
                return textId + postfix;
            var node = nodeGraph.Item1;
            var graph = nodeGraph.Item2;
            // The checks run in order and the first match decides the format, so a node matching
            // several of these types gets the most specific format listed first.
            if (node is OptionListValue)
            {
                var optionListValue = node as OptionListValue;
                var optionList = graph.GetOptionList(optionListValue);
                var group = graph.GetGroup(optionList);
                return string.Format("{0}->{1}->{2}", group.Name, optionList.Name, optionListValue.Name) + postfix;
            }
            if (node is OptionList)
            {
                var optionList = node as OptionList;
                var group = graph.GetGroup(optionList);
                return string.Format("{0}->{1}", group.Name, optionList.Name) + postfix;
            }
            if (node is Article)
            {
                return (node as Article).Text + postfix;
            }
            // An InformationOption node returns the localized label only, without the suffix.
            if (node is InformationOption)
            {
                return _textAppComponent.GetText(InformationOptionText);
            }
            if (node is GraphElement)
            {
                var graphElement = node as GraphElement;
                return string.Format("{0}", graphElement.Name) + postfix;
            }
            return textId + postfix;
        }

        /// <summary>
        /// Translation editing needs the texts root in the change-set graph; ImportTextsAsCsv
        /// throws when that root is missing.
        /// </summary>
        public bool IsTranslateTextsAvailable()
        {
            var textsRootElement = TextsHelper.GetTextsRootElement(_changeSetGraph);
            return null != textsRootElement;
        }

        /// <summary>
        /// Each text must already exist in the file and must not yet have a translation in the
        /// given language; otherwise a TextServiceException is thrown.
        /// </summary>
        public void AddTextsToFile(string filePath, IEnumerable<TranslatedTextElement> changeTexts, string language)
        {
            var xDocument = XElement.Load(filePath);
            foreach (var newText in changeTexts)
            {
                var xText = xDocument.Elements(Text).FirstOrDefault(text => text.GetAttributeValue(Id) == newText.TextProperty);
                if (xText == null)
                    throw new TextServiceException("textId = '" + newText.TextProperty + "' is not exist");
                var xTranslation = xText.Elements(Translation).FirstOrDefault(translation => translation.GetAttributeValue(Language) == language);
                if (xTranslation != null)
                    throw new TextServiceException("textId = '" + newText.TextProperty + "' has already language = '" + language + "'");
                xTranslation = new XElement(Translation);
                xTranslation.SetAttributeValue(Language, language);
                xTranslation.SetAttributeValue(TextValue, newText.Translation);
                xText.Add(xTranslation);
            }
            // The file is saved only after every text has been added, so a thrown error leaves the
            // file on disk unchanged.
            xDocument.Save(filePath);
        }

        /// <summary>
        /// Uses a tab as the separator and writes a header row with the same column names as the
        /// DataTable, then hands the file to Process.Start so the system opens it.
        /// </summary>
        public void ExportTextsAsCsv(string filePath, IIpcService ipcService)
        {
            var dataTable = GetAllTextsAsDataTable(ipcService);
            var csvWriter = _csvService.CreateCsvWriter<DataRow>(filePath, true, '\t'.ToString(CultureInfo.InvariantCulture));
            foreach (var columnName in GetCsvColumns())
            {
                // The copy gives each lambda its own column name; otherwise every column could
                // read the last header under older foreach capture rules.
                string name = columnName;
                csvWriter.AddColumn(columnName, x => x[name].ToString());    
            }
            _csvService.WriteCsvFileContent(csvWriter, dataTable.Rows.ToList());
            _csvService.FinishCsvWriter(csvWriter, Encoding.Unicode);
            Process.Start(filePath);
        }

        /// <summary>
        /// Validates each row against the current texts and applies only the rows that pass.
        /// Messages for the rejected rows are returned, and a rejected row does not stop the
        /// import.
        /// </summary>
        public List<string> ImportTextsAsCsv(string filePath)
        {
            // The old language must be read before the import, because SetTextsLanguage at the end
            // switches to the language named in the file's last column header.
            var oldLanguage = GetTextsLanguage();
            var dataTable = _csvService.CreateCsvReader(filePath, true, '\t'.ToString(CultureInfo.InvariantCulture)).GetCsvContentFromCsvParser();
            // The column count is checked before any row is processed, so a file with the wrong
            // count changes nothing.
            if(dataTable.Columns.Count != CsvColumnsCount)
                throw new TextServiceException(string.Format(_textAppComponent.GetText(ColumnCountError), CsvColumnsCount));
            var textsRootElement = TextsHelper.GetTextsRootElement(_changeSetGraph);
            if(null == textsRootElement)
                throw new TextServiceException("TextsRoot is not exist");
            var errorMessages = new List<string>();
            // The translation language comes from the header of the last column, which
            // ExportTextsAsCsv fills with GetTextsLanguage; the context column (index 2) is never
            // read.
            var newLanguage = dataTable.Columns[5].ColumnName;
            foreach (DataRow row in dataTable.Rows)
            {
                var type = row[0].ToString();
                var textId = row[1].ToString();
                var germanText =row[3].ToString();
                var englishText = row[4].ToString();
                var language = row[5].ToString();
                var tempTexts = GetAllTexts(textId).ToList();
                var tempTextGerman = tempTexts.FirstOrDefault(text=>text.LanguageCode == De);
                var tempTextEnglish = tempTexts.FirstOrDefault(text => text.LanguageCode == En);
                var tempTextOld = tempTexts.FirstOrDefault(text => text.LanguageCode == oldLanguage);
                // Rows are checked in this order: unknown id, missing German text, changed German
                // text, changed English text (only when English exists), changed type. The first
                // failure records a message and skips the row.
                if (!tempTexts.Any())
                {
                    errorMessages.Add(string.Format(_textAppComponent.GetText(TextIdNotFound), textId));
                    continue;
                }
                if (null == tempTextGerman)
                {
                    errorMessages.Add(string.Format(_textAppComponent.GetText(GermanTextNotFound), textId));
                    continue;
                }
                // Differences in line breaks are ignored here; any other edit to the German cell
                // rejects the row.
                if (!AreTextsEqual(germanText, tempTextGerman.Translation))
                {
                    errorMessages.Add(string.Format(_textAppComponent.GetText(GermanTextChanged), textId, tempTextGerman.Translation, germanText));
                    continue;
                }
                if (null != tempTextEnglish && !AreTextsEqual(englishText,tempTextEnglish.Translation))
                {
                    errorMessages.Add(string.Format(_textAppComponent.GetText(EnglishTextChanged), textId, tempTextEnglish.Translation, englishText));
                    continue;
                }
                if (type != tempTextGerman.TextTargetType)
                {
                    errorMessages.Add(string.Format(_textAppComponent.GetText(TextTypeChanged), textId, tempTextGerman.TextTargetType, type));
                    continue;
                }
                // An existing translation in the old language is removed when its cell is empty
                // and replaced when the cell differs. Without an existing translation, a non-empty
                // cell adds a new element in the new language.
                if (null != tempTextOld)
                {
                    if (string.IsNullOrEmpty(language))
                    {
                        TextsHelper.Remove(_changeSetGraph,textsRootElement,tempTextOld);
                    }
                    else if (tempTextOld.Translation != language)
                    {
                        tempTextOld.Translation = language;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(language))
                    {
                        var element = new TranslatedTextElement(textId, language, newLanguage, type);
                        TextsHelper.Add(_changeSetGraph, textsRootElement, element);
                    }
                }
            }
            // Runs even when every row was rejected, so the texts language always becomes the
            // file's header language.
            TextsHelper.SetTextsLanguage(_changeSetGraph, newLanguage);
            return errorMessages;
        }
    }
}
