/*
 * Builds one grid column for a module of a device, eagerly creating child columns for every module
 * plugged into it. The constructor wires up the image, load-current, modified-sum and infeed view
 * models, then Init asks the calculation service and the device-type property filter for supply
 * flags, current and visibility. GetChangedProperties compares the edited values with an original
 * article and yields only the properties whose values differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.PropertyGrid;
using Cyravex.SelectionTool.Business.Filters.ArticlePropertiesFilter;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.Controls;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.ViewModels;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails
{
    internal class ModuleColumn : IModuleColumn
    {
        /// <summary>
        /// Up to two decimals with trailing zeros dropped: 2.5 gives "2.5", 3.456 gives "3.46" and
        /// 4.0 gives "4". The decimal separator comes from the locale component's current culture.
        /// </summary>
        private const string DoubleFormat = "0.##";

        private readonly IDc24VoltCalculationService _calculationService;
        private readonly Device _device;
        private readonly ISolutionGraph _graph;
        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly IProductService _productService;

        public ModuleColumn(ILogger logger, IProductService productService, IDc24VoltCalculationService calculationService,
            ILocaleAppComponent localeAppComponent, ISolutionGraph solutionGraph, Device device, Module module)
        {
            _productService = productService;
            _localeAppComponent = localeAppComponent;
            _graph = solutionGraph;
            _device = device;
            _calculationService = calculationService;

            Module = module;
            // Each plugged module gets its own ModuleColumn with the same services and device, so
            // the whole subtree is built recursively when the top column is constructed. ToList
            // runs that construction once.
            SubModules = DeviceHelper.GetPluggedModulesRecursively(_graph, module).Select(m => new ModuleColumn
                                  (logger, productService, calculationService, localeAppComponent, solutionGraph, device, m)).ToList();

            var slot = _graph.GetSlot(module);
            var graphicMetaInfos = new GraphicMetaInfos(_graph, _productService, logger, ImageTypes.Default);
            Image = GraphicPresenterFactory.GetGraphicPresenter(slot, graphicMetaInfos, null);
            LoadCurrent = new LoadCurrentViewModel(calculationService, _graph, module);
            ModifiedLoadCurrentSum = new ModifiedLoadCurrentSumViewModel(_calculationService, localeAppComponent, _graph, module);
            InfeedSelection = new InfeedSelectionViewModel(module);
            // Init has to run after LoadCurrent and InfeedSelection exist, because it writes
            // LoadCurrent.MaxValue and InfeedSelection.CanChangeInfeed2L.
            Init();
        }

        /// <summary>
        /// Stays 0 unless Init finds the module supplied by 1L or 2L.
        /// </summary>
        public double Current1L { get; private set; }

        public string Current1LText
        {
            get { return Current1L.ToString(DoubleFormat, _localeAppComponent.CurrentCulture); }
        }

        public IGraphicPresenterArea Image { get; }
        public InfeedSelectionViewModel InfeedSelection { get; }
        public bool IsSuppliedBy1L { get; private set; }
        public bool IsSuppliedBy2L { get; private set; }
        public LoadCurrentViewModel LoadCurrent { get; }
        public ModifiedLoadCurrentSumViewModel ModifiedLoadCurrentSum { get; }
        public Module Module { get; }
        public bool ShowCurrent2L { get; private set; }
        public bool ShowInfeed2L { get; private set; }
        /// <summary>
        /// ShowSum1L and Sum1L are set from outside; nothing in this class assigns them.
        /// </summary>
        public bool ShowSum1L { get; set; }
        public IEnumerable<IModuleColumn> SubModules { get; }
        public double Sum1L { get; set; }

        public string Sum1LText
        {
            get { return Sum1L.ToString(DoubleFormat, _localeAppComponent.CurrentCulture); }
        }

        private bool CanChangeInfeed2L(Article article)
        {
            return _calculationService.GetArticlesWithOptionalSeparateInfeed(_graph, _device).Contains(article);
        }

        private static KeyValuePair<string, object> CreatePair(string key, string value)
        {
            return new KeyValuePair<string, object>(key, value);
        }

        private PropertyGridKeyValueContainer GetArticleProperties(Article article)
        {
            // The filter is chosen by device type and may be null, in which case the method
            // returns null and callers treat it as having no properties.
            var filter = ArticlePropertyFilterFactory.GetArticlePropertyFilter(_device.DeviceTypeId);
            return filter?.GetFilteredPropertyItems(article, _graph, _productService);
        }

        private static bool GetBoolFromArticleProperties(Article article, string propertyKey)
        {
            // A missing property counts as false. A stored value that is not a boolean string
            // makes Convert.ToBoolean throw a FormatException.
            object textValue = article.GetProperty(propertyKey) ?? bool.FalseString;
            return Convert.ToBoolean(textValue, System.Globalization.CultureInfo.InvariantCulture);
        }

        public IEnumerable<KeyValuePair<string, object>> GetChangedProperties(Article originalArticle)
        {
            var loadCurrentSum = GetDoubleFromModuleProperties(originalArticle, "SumCurrent");
            // Comparing against double.Epsilon flags almost any difference. For example, a stored
            // value of 2.0 and an edited value of 2.5 yield ("SumCurrent", "2.5"). If the property
            // is missing it reads as 0, so an edited value of 0 yields nothing.
            if (Math.Abs(LoadCurrent.Value - loadCurrentSum) > double.Epsilon)
            {
                // The invariant culture keeps "." as the separator whatever the UI culture is.
                yield return CreatePair("SumCurrent", LoadCurrent.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            var originalInfeedBy2L = GetBoolFromArticleProperties(originalArticle, "InfeedBySeparateDc24VoltPowerSupply");
            if (InfeedSelection.Value != originalInfeedBy2L)
            {
                yield return CreatePair("InfeedBySeparateDc24VoltPowerSupply",
                    InfeedSelection.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            // Because this is an iterator, nothing is compared until the result is enumerated, and
            // each enumeration repeats all three checks.
            foreach (var changedProperty in ModifiedLoadCurrentSum.GetChangedProperties(originalArticle))
            {
                yield return changedProperty;
            }
        }

        private static double GetDoubleFromModuleProperties(Article article, string propertyKey)
        {
            object value = article.GetProperty(propertyKey) ?? "0.0";
            return Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        private string GetMaxCurrent2L(Article article)
        {
            // Max is read only from a numeric up-down item. Any other item type, or no filter,
            // gives null.
            var propertyItem = GetArticleProperties(article)?.PropertyGridItems.FirstOrDefault(i => i.SettingName == "SumCurrent");
            return (propertyItem as PropertyGridNumericUpDownItem)?.Max;
        }

        private void Init()
        {
            IsSuppliedBy1L = _calculationService.IsSuppliedBy1L(_graph, Module);
            IsSuppliedBy2L = _calculationService.IsSuppliedBy2L(_graph, Module);

            // The maximum 1L current is queried only for modules supplied by 1L or 2L.
            if (IsSuppliedBy1L || IsSuppliedBy2L)
            {
                Current1L = _calculationService.GetCurrentConsumptionMax1L(_graph, Module);
            }

            ShowCurrent2L = ShouldShowCurrent2L(Module);
            if (ShowCurrent2L)
            {
                // The maximum is set only when the SumCurrent item exists, which is the same
                // condition that makes the 2L current visible.
                LoadCurrent.MaxValue = GetMaxCurrent2L(Module);
            }

            ShowInfeed2L = ShouldShowInfeed2L();
            InfeedSelection.CanChangeInfeed2L = CanChangeInfeed2L(Module);
        }

        private bool ShouldShowCurrent2L(Article article)
        {
            var articleProperties = GetArticleProperties(article);
            // The comparison with true turns a null filter result into false.
            return articleProperties?.PropertyGridItems.Any(i => i.SettingName == "SumCurrent") == true;
        }

        private bool ShouldShowInfeed2L()
        {
            var canChangeInfeed = _calculationService.GetArticlesWithOptionalSeparateInfeed(_graph, _device).Contains(Module);
            var mandatoryInfeed = _calculationService.GetArticlesWithMandatorySeparateInfeed(_graph, _device).Contains(Module);

            // A module on the mandatory list alone shows the infeed option but cannot change it,
            // because CanChangeInfeed2L checks only the optional list.
            return canChangeInfeed || mandatoryInfeed;
        }
    }
}
