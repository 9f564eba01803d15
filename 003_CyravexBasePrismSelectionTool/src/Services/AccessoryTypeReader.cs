namespace Cyravex.Base.Prism.SelectionTool.Services
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Business.Model;
    using Business.ProductDefinition.Helper;
    using Business.ProductDefinition.Model;
    using Business.ProductDefinition.Model.BaseObjects;
    using Business.ProductDefinition.Model.Structure;
    using Business.SelectionTool.Model;
    using Business.SelectionTool.Services;
    using Collections.Generic;
    using Graph;
    using Cyravex.Base.Prism.SelectionTool.Filters.Accessories.AccessoryType;
    using Cyravex.Base.Services;
    using Cyravex.Base.Services.Resources;
    using Cyravex.Base.ValueObjects.ModuleAccessories;
    using ServiceLocation;
    #endregion

    /// <summary>
    /// Reads the accessory type of an article: the product type of the "ModuleAccessories" product definition
    /// that the article's "AccessoryType" property names. The graph has a processor of its own, so edits here
    /// leave the graph of the configuration wizard alone. Without an accessory type or its product definition
    /// the reader is not valid and reads nothing.
    /// </summary>
    public class AccessoryTypeReader : IAccessoryTypeReader
    {
        #region Fields

        private readonly IConfigurationWizardService _configurationWizardService;
        private readonly IList<KeyValuePair<string, object>> _inputOptions;
        private readonly IProcessableGraph _processableGraph;
        private readonly IProductService _productService;

        #endregion

        #region Construction

        public AccessoryTypeReader(string mlfb, IProductService productService)
            : this(mlfb, productService, null)
        {
        }

        /// <summary>
        /// The input options (option name and value) are set as values of this session, not as the user's, so
        /// they are not part of the user's graph path values.
        /// </summary>
        public AccessoryTypeReader(string mlfb, IProductService productService, IEnumerable<KeyValuePair<string, object>> inputOptions)
        {
            Mlfb = mlfb;
            _productService = productService;
            _inputOptions = inputOptions?.ToList() ?? new List<KeyValuePair<string, object>>();
            _configurationWizardService = ServiceLocator.Current.GetInstance<IConfigurationWizardService>();

            AccessoriesType = string.IsNullOrEmpty(mlfb) ? null : AccessoryTypeHelper.GetAccessoryType(productService, mlfb);
            _processableGraph = LoadAccessoriesTypeGraph(AccessoriesType);
            AccessoryGroups = GetAccessoryGroups();

            foreach (var inputOption in _inputOptions)
            {
                EditOption(inputOption.Key, inputOption.Value, EditOptionMode.DefaultValue);
            }
        }

        #endregion

        #region Properties

        public string AccessoriesType { get; }

        public IXGraph AccessoriesTypeGraph => _processableGraph?.Graph;

        public IList<IBusinessObject> AccessoryGroups { get; }

        public bool HasAccessoryStructure => AccessoriesTypeGraph != null && AccessoryGroups.Any();

        public bool IsValid => !string.IsNullOrEmpty(AccessoriesType) && AccessoriesTypeGraph != null;

        public string Mlfb { get; }

        /// <summary>
        /// The visible accessory group, else the first one.
        /// </summary>
        public IBusinessObject SelectedAccessoryGroup => AccessoryGroups.OfType<Group>().FirstOrDefault(group => group.Visible) ?? AccessoryGroups.FirstOrDefault();

        private IProductDefinitionGraph ProductDefinitionGraph => AccessoriesTypeGraph as IProductDefinitionGraph;

        #endregion

        #region Methods

        /// <summary>
        /// The groups below the product type of the accessory type (below the product definition when it has no
        /// product type), templates left out, in their sorting.
        /// </summary>
        private IList<IBusinessObject> GetAccessoryGroups()
        {
            var productDefinition = ProductDefinitionGraph?.GetProductDefinition();
            if (productDefinition == null)
            {
                return new List<IBusinessObject>();
            }

            IBusinessObject parent = ProductDefinitionGraph.GetSelectedProductType() ?? ProductDefinitionGraph.GetAllProductTypes().FirstOrDefault();
            return _configurationWizardService.GetGroups(AccessoriesTypeGraph, parent ?? productDefinition, ReturnGroupTypes.AllGroupsAndNoTemplate).ToList();
        }

        /// <summary>
        /// The visible article values of the accessory type whose article the predicate accepts, in their sorting.
        /// </summary>
        private IEnumerable<string> GetArticleMlfbs(Func<string, bool> predicate)
        {
            if (ProductDefinitionGraph == null)
            {
                return Enumerable.Empty<string>();
            }

            return ProductDefinitionGraph.GetInputElements<ArticleOptionValue>()
                .Where(IsVisible)
                .OrderBy(value => value.Sorting)
                .Select(value => ProductDefinitionGraph.GetArticle(value)?.Mlfb)
                .Where(mlfb => !string.IsNullOrEmpty(mlfb) && predicate(mlfb))
                .Distinct()
                .ToList();
        }

        private Option GetOption(string optionName)
        {
            return ProductDefinitionGraph?.GetInputElements<Option>().FirstOrDefault(option => option.Name == optionName);
        }

        private bool IsMemberOfArticleGroup(string mlfb, params string[] articleGroups)
        {
            return articleGroups.Any(articleGroup => _productService.IsMemberOfArticleGroup(mlfb, articleGroup));
        }

        /// <summary>
        /// The product definition of the "ModuleAccessories" family, with the accessory type as product type;
        /// null when there is no accessory type or no such product definition.
        /// </summary>
        private IProcessableGraph LoadAccessoriesTypeGraph(string accessoriesType)
        {
            if (string.IsNullOrEmpty(accessoriesType))
            {
                return null;
            }

            var xmlResourceService = ServiceLocator.Current.GetInstance<IXmlResourceService>();
            var filePath = xmlResourceService.GetPathOfProductDefinitionGraph(AccessoryTypeService.ModuleAccessories);
            if (string.IsNullOrEmpty(filePath))
            {
                filePath = xmlResourceService.GetDataLocation() + AccessoryTypeService.ModuleAccessories;
            }

            if (!File.Exists(filePath))
            {
                return null;
            }

            var processableGraph = _configurationWizardService.GetProductDefinitionGraph(filePath, accessoriesType);
            return processableGraph?.Graph == null ? null : processableGraph;
        }

        #endregion

        #region IAccessoryTypeReader Members

        /// <summary>
        /// A reader for the other article with the input options of this one; when both have the same accessory
        /// type, it also takes over the values the user chose here.
        /// </summary>
        public IAccessoryTypeReader CreateInstanceForSameAccessoryType(string mlfb)
        {
            var accessoryTypeReader = new AccessoryTypeReader(mlfb, _productService, _inputOptions);
            if (accessoryTypeReader.IsValid && IsValid && accessoryTypeReader.AccessoriesType == AccessoriesType)
            {
                accessoryTypeReader.RestoreSelection(GetGraphPathValues(GraphPathValuesSelectMode.UseHasUserValue).ToList());
            }

            return accessoryTypeReader;
        }

        /// <summary>
        /// Sets the value as the user's and processes the graph from the edited option on.
        /// </summary>
        public void EditOption(IBusinessObject option, IBusinessObject optionValue, object newValue, int count)
        {
            ProcessorValueHelper.SetOptionValue(ProductDefinitionGraph, (Option)option, newValue, optionValue as OptionValue, count, true);
            _processableGraph.Process((IXNode)option);
        }

        /// <summary>
        /// A list option takes the value of that name, any other option the value itself; with
        /// <see cref="EditOptionMode.DefaultValue"/> as a value of this session, else as the user's. Returns the
        /// edited option, null when the accessory type has no option of that name.
        /// </summary>
        public IBusinessObject EditOption(string optionName, object newValue, EditOptionMode editOptionMode)
        {
            var option = GetOption(optionName);
            if (option == null)
            {
                return null;
            }

            var optionValue = option is ListOptionBase
                ? ProductDefinitionGraph.GetOptionValues(option).FirstOrDefault(value => value.Name == Convert.ToString(newValue))
                : null;
            var isUserValue = editOptionMode != EditOptionMode.DefaultValue;
            ProcessorValueHelper.SetOptionValue(ProductDefinitionGraph, option, optionValue != null ? true : newValue, optionValue, 0, isUserValue);

            _processableGraph.Process(option);
            return option;
        }

        /// <summary>
        /// Lets the filter of the accessory type work on the graph for the slot and device, then processes it.
        /// </summary>
        public void Filter(ISolutionGraph solutionGraph, Device device, Slot currentSlot)
        {
            if (!IsValid)
            {
                return;
            }

            ServiceLocator.Current.GetInstance<IAccessoryTypeService>().FilterAccessoriesType(AccessoriesTypeGraph, AccessoryGroups, AccessoriesType, solutionGraph, Mlfb, currentSlot, device);
            _processableGraph.Process();
        }

        /// <summary>
        /// The order numbers the current settings come to.
        /// </summary>
        public IEnumerable<string> GetAdditionalAccessory()
        {
            return GetArticles().Select(article => article.Mlfb).Distinct().ToList();
        }

        /// <summary>
        /// The articles of the selected accessory group (of the whole accessory type when it has no groups); an
        /// article ordered twice is listed twice.
        /// </summary>
        public IEnumerable<IArticle> GetArticles()
        {
            if (!IsValid)
            {
                return Enumerable.Empty<IArticle>();
            }

            return SelectedAccessoryGroup == null
                ? _configurationWizardService.GetArticles(AccessoriesTypeGraph)
                : _configurationWizardService.GetArticles(AccessoriesTypeGraph, SelectedAccessoryGroup);
        }

        public IEnumerable<string> GetFastConnectors()
        {
            return GetArticleMlfbs(mlfb => IsMemberOfArticleGroup(mlfb, "TerminalModuleFastConnect"));
        }

        public IEnumerable<IArticle> GetFilteredArticles(ISolutionGraph solutionGraph, string catalogMlfb, Slot targetSlot, Device device)
        {
            if (!IsValid)
            {
                return Enumerable.Empty<IArticle>();
            }

            ServiceLocator.Current.GetInstance<IAccessoryTypeService>().FilterAccessoriesType(AccessoriesTypeGraph, AccessoryGroups, AccessoriesType, solutionGraph, catalogMlfb, targetSlot, device);
            _processableGraph.Process();
            return GetArticles();
        }

        public IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> GetGraphPathValues(GraphPathValuesSelectMode selectMode = GraphPathValuesSelectMode.UseUserValueAndDefaultValue)
        {
            return _processableGraph == null
                ? Enumerable.Empty<KeyValuePair<string, IScalarTypeDictionary<string, object>>>()
                : _processableGraph.GetGraphPathValues(selectMode);
        }

        public IEnumerable<string> GetMemoryCards()
        {
            return GetArticleMlfbs(mlfb => IsMemberOfArticleGroup(mlfb, "MemoryCard"));
        }

        public IEnumerable<string> GetNonInfeedAccessories()
        {
            return GetArticleMlfbs(mlfb => IsMemberOfArticleGroup(mlfb, "NoInfeed"));
        }

        public IEnumerable<string> GetSpringContacts()
        {
            return GetArticleMlfbs(mlfb => IsMemberOfArticleGroup(mlfb, "TerminalModuleSpringContacts", "FrontConnectorSpringContacts"));
        }

        public bool IsOptionVisible(string optionName)
        {
            var option = GetOption(optionName);
            return option != null && IsVisible(option);
        }

        /// <summary>
        /// An element of the product definition is visible when it and its parents are; anything else is.
        /// </summary>
        public bool IsVisible(IBusinessObject businessObject)
        {
            var element = businessObject as ProductDefinitionElement;
            if (element == null)
            {
                return true;
            }

            return element.Visible && ProductDefinitionGraphHelper.IsParentVisible(ProductDefinitionGraph, element);
        }

        public void RestoreSelection(IEnumerable<string> mlfb)
        {
            _processableGraph?.RestoreSelection(mlfb);
        }

        /// <summary>
        /// Values are set and processed twice, as rules of the first pass can enable options whose values are
        /// taken only in the second.
        /// </summary>
        public void RestoreSelection(IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValuesList)
        {
            if (_processableGraph == null)
            {
                return;
            }

            var graphPathValues = graphPathValuesList.ToList();
            _processableGraph.SetGraphPathValues(graphPathValues);
            _processableGraph.Process();
            _processableGraph.SetGraphPathValues(graphPathValues);
            _processableGraph.Process();
        }

        public void SimplyRunProcessor()
        {
            _processableGraph?.Process();
        }

        /// <summary>
        /// Shows the target group and hides the other accessory groups.
        /// </summary>
        public void SwitchAccessoryGroup(IBusinessObject targetGroup)
        {
            foreach (var group in AccessoryGroups.OfType<Group>())
            {
                group.DefaultVisible = group == targetGroup;
            }
        }

        #endregion
    }
}
