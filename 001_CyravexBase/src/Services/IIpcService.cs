/*
 * Declares operations over graphs for ipc types: loading family and type structures, optionally
 * from a capdFilePath and a cache, reading articles, mlfbs, options, graphics, texts and prices,
 * checking option validity, updating the mlfb by option, and reading or updating network interface
 * properties for articles in a solution graph.
 */
using System.Collections.Generic;
using Cyravex.Base.ValueObjects.ModuleAccessories;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;

namespace Cyravex.Base.Services
{
    public interface IIpcService
    {
        void EditLPrice(IXGraph ipcTypeStructure, IBusinessObject businessObject, double? editPrice);
        IArticle GetArticle(IXGraph ipcTypeStructure, string mlfb);
        IEnumerable<IArticle> GetArticles(IXGraph ipcStructure);
        string GetBaseMlfb(IXGraph ipcBusinessStructure, IBusinessObject ipc);
        double GetDiscountFactor(IBusinessObject priceGroup);
        int GetFirstInvalidMlfbIndexForMlfb(IXGraph ipcTypeStructure, string mlfb);
        string GetFixIpcContent(IXGraph ipcTypeStructure);
        /// <summary>
        /// capdFilePath defaults to null and useCache to true, the same defaults as
        /// GetIpcTypeStructure.
        /// </summary>
        IXGraph GetIpcFamilyStructure(string capdFilePath = null, bool useCache = true);
        IBusinessObject GetIpcGraphic(IXGraph ipcTypeStructure);
        string GetIpcMasterMlfb(IXGraph ipcTypeStructure);
        string GetIpcMlfbWithSelectedListOptionValue(IXGraph ipcTypeStructure, IBusinessObject ipcOptionListValue);
        /// <summary>
        /// Maps each business object to a sequence of business objects, the same shape
        /// IsValid(ipcTypeStructure) returns.
        /// </summary>
        IDictionary<IBusinessObject, IEnumerable<IBusinessObject>> GetIpcOptions(IXGraph ipcGraph);
        IBusinessObject GetIpcType(IXGraph ipcTypeStructure);
        IXGraph GetIpcTypeStructure(string ipcType, string capdFilePath = null, bool useCache = true);
        IEnumerable<IBusinessObject> GetIpcTypes(IXGraph ipcFamilyStructure);
        /// <summary>
        /// One overload takes an article and several type structures, the other a business object
        /// and a price group in one structure; both return a plain double.
        /// </summary>
        double GetLPrice(IEnumerable<IXGraph> ipcTypeStructures, IArticle article);
        double GetLPrice(IXGraph ipcTypeStructure, IBusinessObject businessObject, IBusinessObject ipcPriceGroup);
        /// <summary>
        /// One overload reads from a graph and business object, the other from a text id alone.
        /// </summary>
        string GetLocaleText(IXGraph ipcGraph, IBusinessObject businessObject, TextTypes textType);
        string GetLocaleText(string textId, TextTypes textType);
        int GetMlfbPosition(IXGraph ipcTypeStructure, IBusinessObject ipcComponent);
        /// <summary>
        /// Nullable, unlike GetLPrice, which always returns a double.
        /// </summary>
        double? GetNettoEditLPrice(IBusinessObject businessObject);
        /// <summary>
        /// solutionGraph and article are optional and default to null.
        /// </summary>
        IEnumerable<NetworkInterfaceProperties> GetNetworkInterfacesProperties(string deviceTypeId, string mlfb, ISolutionGraph solutionGraph = null, Article article = null);
        /// <summary>
        /// Takes the same ipcOption and optionGroup pair as UpdateIpcMlfbByOption; the result is
        /// nullable.
        /// </summary>
        double? GetPriceDelta(IXGraph ipcTypeStructure, IBusinessObject ipcOption, IBusinessObject optionGroup);
        IBusinessObject GetPriceGroup(IXGraph ipcTypeStructure);
        bool HasLPrice(IXGraph ipcTypeStructure, IBusinessObject businessObject);
        bool IsConfigurableOnlyByStockVariants(IXGraph ipcTypeStructure);
        /// <summary>
        /// Checks one option against a caller-supplied map of the same shape the next overload
        /// returns.
        /// </summary>
        IEnumerable<IBusinessObject> IsValid(IXGraph ipcTypeStructure, IBusinessObject ipcOption, IDictionary<IBusinessObject, IEnumerable<IBusinessObject>> activInvalidOptions);
        IDictionary<IBusinessObject, IEnumerable<IBusinessObject>> IsValid(IXGraph ipcTypeStructure);
        bool PreSelectIpcOptions(IXGraph ipcTypeStructure, string mlfb, bool updateIpcStructure);
        string UpdateIpcMlfbByOption(IXGraph ipcTypeStructure, IBusinessObject ipcOption, IBusinessObject optionGroup);
        void UpdateNetworkInterfaces(ISolutionGraph solutionGraph, Article article);
    }
}
