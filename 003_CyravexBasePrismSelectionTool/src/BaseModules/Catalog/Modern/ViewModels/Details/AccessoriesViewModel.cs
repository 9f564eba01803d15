/*
 * Builds the accessory detail area of a catalog article: it reads the article's accessory
 * structure through the accessory type service and wraps it in an AccessoryTypeItem. It then
 * restores or filters earlier choices, builds group and option view models, and keeps an optional
 * multiplier in sync with the accessory type. The constructor first builds the accessory state,
 * then reads the multiplier and writes its value into the accessory type. Option changes are
 * received through the OptionChanged event until Dispose unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Helper;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Base.Services;
using Cyravex.Base.ValueObjects.ModuleAccessories;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.ServiceLocation;
using Cyravex.Units;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details
{
    /// <summary>
    /// ViewModel für Zubehörbereich.
    /// </summary>
    internal class AccessoriesViewModel : CatalogItemViewModel
    {
        /// <summary>
        /// Auswählbares Zubehör.
        /// </summary>
        public IEnumerable<CatalogItem> Accessories
        {
            get
            {
                // Each article number becomes a new CatalogItem of kind "Article" with the current
                // item passed as the last argument, so every read creates fresh instances; without
                // an accessory structure the list is empty.
                return _accessoryTypeItem != null
                           ? _accessoryTypeItem.GetArticles()
                                               .Select(
                                                   articleMlfb =>
                                                   new CatalogItem(
                                                       articleMlfb, null, null, "Article", CatalogItem))
                                               .ToList()
                           : Enumerable.Empty<CatalogItem>();
            }
        }

        public IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> AccessoriesGraphPathValues
        {
            get
            {
                // Without an accessory structure this yields an empty sequence instead of reading
                // graph path values.
                return _accessoryTypeItem != null ? _accessoryTypeItem.AccessoryTypeReader.GetGraphPathValues() : Enumerable.Empty<KeyValuePair<string, IScalarTypeDictionary<string, object>>>();
            }
        }

        /// <summary>
        /// Gruppen der Optionen für diesen Artikel.
        /// </summary>
        public ObservableCollection<Details.Accessories.GroupViewModel> AccessoriesGroups
        {
            // Created lazily, so GetAccessoriesState can add groups to it during construction.
            get { return _accessoriesGroups ?? (_accessoriesGroups = new ObservableCollection<Details.Accessories.GroupViewModel>()); }
        }

        /// <summary>
        /// Label für den Auswahlmodus.
        /// </summary>
        public string ChoiceText
        {
            // The text id depends only on whether an accessory structure was found.
            get { return TextProvider.GetText(_accessoryTypeItem == null ? SelectArticle : SelectArticleAndAccessories); }
        }

        /// <summary>
        /// Der Multiplikator inklusinve seiner aktuellen Werte.
        /// </summary>
        public Multiplier CurrentMultiplier
        {
            get
            {
                if (_multiplier == null) return null;
                Multiplier multiplier = _multiplier;
                // The stored multiplier's Value is overwritten with the current MultiplierValue in
                // the multiplier's own unit before it is returned.
                multiplier.Value = ValueWithUnit.Create(MultiplierValue, _multiplier.Unit);
                return multiplier;
            }
        }

        /// <summary>
        /// Der Label des Multiplikators.
        /// </summary>
        public string MultiplierText
        {
            get
            {
                if (_multiplier == null) return null;
                // Only Number and Meter have label texts; any other unit throws.
                if (_multiplier.Unit == Unit.Number) return TextProvider.GetText(NumberMultiplierTextId);
                if (_multiplier.Unit == Unit.Meter) return TextProvider.GetText(MeterMultiplierTextId);
                else throw new CatalogPresenterException(string.Format("Text for the unit '{0}' is not specified.", _multiplier.Unit));
            }
        }

        /// <summary>
        /// Die Einheit des Multiplikators.
        /// </summary>
        public string MultiplierUnit
        {
            // Without a multiplier this returns null.
            get { return _multiplier?.Unit.Name; }
        }

        /// <summary>
        /// Der Wert des Multiplikators.
        /// </summary>
        public double MultiplierValue
        {
            get { return _multiplierValue; }
            set
            {
                // Writes are ignored unless a multiplier request exists and produced a multiplier,
                // so the value stays as set in the constructor.
                if (MetaInfos.RequestMultiplier == null || _multiplier == null) return;

                // Clamps to the multiplier range: with Min 1 and Max 100, setting 250 stores 100
                // and setting 0 stores 1.
                if (value < _multiplier.Min) _multiplierValue = _multiplier.Min;
                else if (value > _multiplier.Max) _multiplierValue = _multiplier.Max;
                else _multiplierValue = value;

                RaisePropertyChanged(() => MultiplierValue);

                // Pushes the clamped value into the accessory type's multiplier option.
                UpdateMultiplierOption();
            }
        }

        /// <summary>
        /// Die aktuell gewählte Gruppe.
        /// </summary>
        public Details.Accessories.GroupViewModel SelectedAccessoryGroup
        {
            // Finds the group view model whose business object is the accessory type's current
            // group; this reads _accessoryTypeItem directly.
            get { return AccessoriesGroups.FirstOrDefault(a => a.AccessoryItem == _accessoryTypeItem.SelectedAccessoryGroup); }
            set
            {
                // A null value passes a null group to SwitchAccessoryGroup.
                IBusinessObject accessoryGroup = value != null ? value.AccessoryItem : null;

                _accessoryTypeItem.SwitchAccessoryGroup(accessoryGroup);

                // Reads the getter again, so the group refreshed is the newly selected one.
                SelectedAccessoryGroup?.Refresh();

                RaisePropertyChanged(() => SelectedAccessoryGroup);
            }
        }

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public AccessoriesViewModel(CatalogItem catalogItem, CatalogMetaInfos metaInfos) :
            base(catalogItem, metaInfos)
        {
            // Must run before the multiplier fields are set, so its own UpdateMultiplierOption
            // call writes a value of 0.
            GetAccessoriesState();

            // The multiplier comes from the meta infos' request delegate; without that delegate
            // there is no multiplier.
            _multiplier = MetaInfos.RequestMultiplier != null ? MetaInfos.RequestMultiplier(catalogItem) : null;

            _multiplierValue = _multiplier != null ? _multiplier.Value.AsDouble() : 0d;

            // Writes the real starting value, replacing the 0 written during GetAccessoriesState.
            UpdateMultiplierOption();

            // Runs last because it needs both the multiplier and the accessory state.
            CheckAutoSelect();
        }

        /// <summary>
        /// Stellt fest, ob das Zubehör auf den Artikel automatisch ausgewählt werden kann, da keine Detailangaben notwendig sind.
        /// </summary>
        private void CheckAutoSelect()
        {
            // Only an article with neither a multiplier nor accessories needs no further input and
            // is selected automatically.
            if (_multiplier == null && _accessoryTypeItem == null) IsAutoSelected = true;
        }

        /// <inheritdoc />
        protected override void DefineServices()
        {
            base.DefineServices();

            var serviceLocator = ServiceLocator.Current;

            // Without a service locator both services stay null.
            if (serviceLocator == null) return;

            _accessoryTypeService = serviceLocator.GetInstance<IAccessoryTypeService>();
            _solutionGraph = serviceLocator.GetInstance<ISolutionGraph>();
        }

        /// <inheritdoc />
        public override void Dispose()
        {
            base.Dispose();

            // Matches the subscription made at the end of GetAccessoriesState.
            if (_accessoryTypeItem != null)
                _accessoryTypeItem.OptionChanged -= OnAccessoryOptionChanged;
        }

        /// <summary>
        /// Ermittelt den Grundsatand für das Zubehör.
        /// </summary>
        private void GetAccessoriesState()
        {
            // Relies on _accessoryTypeService already having been set by DefineServices.
            IAccessoryTypeReader reader = _accessoryTypeService.GetAccessoryTypeReader(CatalogItem.Mlfb,
                MetaInfos.AccessoriesInputOptions);

            // Without an accessory structure _accessoryTypeItem stays null and no groups are
            // built.
            if (!reader.HasAccessoryStructure) return;

            _accessoryTypeItem = new AccessoryTypeItem(reader);

            UpdateMultiplierOption();

            AccessoriesSelectionItem existingAccessoryChoice =
                _accessoryTypeService.GetExistingAccessoryChoice(_accessoryTypeItem.AccessoryType);

            // A true product property discards the cached earlier choice, so nothing is restored
            // from it.
            if (ProductService.GetPropertyValueById(_accessoryTypeItem.AccessoryType, "DontCacheAccessoriesSelection", false).AsBool()) {
                existingAccessoryChoice = null;
            }

            // The order PreMap, Filter, Restore is kept: the earlier choice is mapped against the
            // solution graph, options are filtered, then previous values are restored.
            AccessoriesHelper.PreMap(existingAccessoryChoice, _accessoryTypeService, _solutionGraph);

            AccessoriesHelper.Filter(_accessoryTypeItem, _solutionGraph);

            AccessoriesHelper.Restore(_accessoryTypeItem, MetaInfos.AccessoriesGraphPathValues,
                existingAccessoryChoice, _solutionGraph);

            // Each group gets one view model holding one option view model per option.
            AccessoriesGroups.AddRange(_accessoryTypeItem.AccessoryGroups.Select(group =>
            {
                var groupVm = new Details.Accessories.GroupViewModel(group, _accessoryTypeItem);
                groupVm.Options.AddRange(_accessoryTypeItem.GetOptions(group).Select(option =>
                    new Details.Accessories.OptionViewModel(option, _accessoryTypeItem)));

                return groupVm;
            }));

            // Subscribed only after restoring and building, so changes made during setup do not
            // reach the handler.
            _accessoryTypeItem.OptionChanged += OnAccessoryOptionChanged;
        }

        /// <summary>
        /// Reagiert auf die Option-Änderung im Zubehörtyp.
        /// </summary>
        /// <param name="option">Die Option, die von ihrer Menge im Zubehörtyp abhängt.</param>
        private void OnAccessoryOptionChanged(IBusinessObject option)
        {
            if (option == null) throw new ArgumentNullException("option");

            // Only refreshes when the changed option belongs to the currently selected group;
            // other groups are refreshed when they are selected.
            if (SelectedAccessoryGroup == null || !SelectedAccessoryGroup.Options.Select(accessoriesOption => accessoriesOption.AccessoryItem).Contains(option)) return;

            SelectedAccessoryGroup?.Refresh();
        }

        /// <summary>
        /// Aktuallisiert die Multiplier-Option im Zubehörtyp.
        /// </summary>
        private void UpdateMultiplierOption()
        {
            // Does nothing without an accessory structure; otherwise selects the value on the
            // option named "MultiplierOption".
            _accessoryTypeItem?.EditOption("MultiplierOption", MultiplierValue, EditOptionMode.SelectValue);
        }

        #region Constants
        /// <summary>
        /// Text ids for ChoiceText and MultiplierText, resolved through TextProvider.
        /// </summary>
        private const string SelectArticle = "Catalog.Accessories.SelectArticle";
        private const string SelectArticleAndAccessories = "Catalog.Accessories.SelectArticleAndAccessories";
        private const string NumberMultiplierTextId = "MDC.Multiplier.ArticleCount";
        private const string MeterMultiplierTextId = "Catalog.Accessories.Multiplier.Meter";
        #endregion

        #region Fields
        private readonly Multiplier _multiplier;
        private ObservableCollection<Details.Accessories.GroupViewModel> _accessoriesGroups;
        /// <summary>
        /// Stays null for articles without an accessory structure; many members branch on this.
        /// </summary>
        private AccessoryTypeItem _accessoryTypeItem;
        private IAccessoryTypeService _accessoryTypeService;
        private double _multiplierValue;
        private ISolutionGraph _solutionGraph;

        /// <summary>
        /// Set only by CheckAutoSelect, when neither a multiplier nor an accessory structure
        /// exists.
        /// </summary>
        internal bool IsAutoSelected;
        #endregion
    }
}
