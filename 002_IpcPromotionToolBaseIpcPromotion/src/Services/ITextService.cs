/*
 * A contract for program and product texts. It imports and exports them as files or CSV, reads one
 * text per id and culture or all translations per id, and saves changed or German program texts.
 * It also checks the texts language. Several members take an IIpcService or a dictionary that maps
 * a string key to a node and its product definition graph. GetAllGraphsAsDictionary builds that
 * dictionary, and GetUserTextId takes it as input.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Cyravex.Base.Services;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Graph;

namespace IpcPromotionTool.Base.IpcPromotionTool.Services
{
    public interface ITextService
    {

        #region Methods

        void AddTextsToFile(string filePath, IEnumerable<TranslatedTextElement> changeTexts, string language);

        void DeleteProgramText(string textId);

        void ExportProgramTexts(string destinationPath);

        void ExportTextsAsCsv(string filePath, IIpcService ipcService);

        Dictionary<string, Tuple<IXNode, IProductDefinitionGraph>> GetAllGraphsAsDictionary(IIpcService ipcService);

        IEnumerable<TranslatedTextElement> GetAllTexts(string textId);

        Dictionary<string, IEnumerable<TranslatedTextElement>> GetAllTextsAsDictionary();

        string GetText(string id, CultureInfo culture);

        string GetTextsLanguage();

        string GetUserTextId(string textType, string textId, Dictionary<string, Tuple<IXNode, IProductDefinitionGraph>> ipcTypeGraphs);

        void ImportProgramTexts(string filePath);

        List<string> ImportTextsAsCsv(string filePath);

        bool IsTextsLanguageValid(string language);

        bool IsTranslateTextsAvailable();

        void SaveChangedTexts(IEnumerable<TranslatedTextElement> changedLanguageTexts, string language);

        void SaveGermanProgramText(string textId, string textValue, bool isEdit);

        #endregion Methods
    }
    /// <summary>
    /// With no access modifier, this enum is internal to its assembly.
    /// </summary>
    enum Mode
    {
        Sync,
        Async
    }
}
