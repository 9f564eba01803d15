/*
 * Hosts a popup that lets the user choose accessories for the selected slots and writes the choice
 * back into the configuration. Refresh takes a list of catalog items and keeps only the articles.
 * It then builds one of two choosers as Content: a user-selector MasterViewModel if any article
 * carries a "UserSelectorAccessoryChooser" product property, otherwise an
 * AccessoriesChooserViewModel. Content's SelectionChanged event re-evaluates
 * ApplySelectionCommand. On apply, the chosen article numbers and a properties dictionary are
 * optionally stored as an accessories selection on the core, are sent to the modules of the
 * selected slots through a ReplaceAccessoriesCommand unless placement is by catalog, and the popup
 * then closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ViewModels;
using Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser;
using Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser.ViewModels;
using Cyravex.Base.ValueObjects.ModuleAccessories;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core.UI;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups
{
    using MasterViewModel = Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser.ViewModels.MasterViewModel;

    public class AccessoriesChooserWrapperViewModel : BasePopupViewModel
    {
        #region Fields

        /// <summary>
        /// The active chooser built by Refresh. Apply and UnregistEvents use it, and apply tells
        /// the two chooser kinds apart by their concrete types.
        /// </summary>
        private IAccessorySelector _content;
        /// <summary>
        /// Only the items whose IsArticle is true, as filtered by Refresh. It is null until Refresh
        /// succeeds and null again after Dispose.
        /// </summary>
        private IList<CatalogItem> _internalCatalogItems;

        #endregion

        #region Constructor

        public AccessoriesChooserWrapperViewModel(ConfiguratorCore core) : base(core, PopupTypes.AccessoriesChooser)
        {
        }

        #endregion

        #region Commands

        public DelegateCommand ApplySelectionCommand { get; private set; }

        #endregion

        #region Properties

        public IAccessorySelector Content
        {
            get { return _content; }
            private set
            {
                // Skips the change notification when the same chooser is assigned again.
                if (Equals(value, _content)) return;
                _content = value;
                RaisePropertyChanged(() => Content);
            }
        }

        public bool IsArticlesSelected
        {
            // This is true only once items have been loaded and the filtered list is not empty.
            get { return _internalCatalogItems != null && _internalCatalogItems.Any(); }
        }

        #endregion

        #region Methods
        private void DefineAccessoriesChooserContent(ArticleChooserMetaInfos metaInfos)
        {
            // Needs _internalCatalogItems to be set, so it is only called from Refresh after the
            // article filter has produced at least one item.
            Content = new AccessoriesChooserViewModel(_internalCatalogItems.Select(c => c.Mlfb), metaInfos);
        }
        private void DefineUserSelectorAccessoryChooserContent(string userSelectorAccessoryChooser)
        {
            // Only the first selected slot decides the module. With no selected slot, the module
            // stays null and is passed to the persistence manager as null.
            var selectedSlot = Core.SelectedSlots.FirstOrDefault();
            Module module = null;
            if (selectedSlot != null)
            {
                module = SlotHelper.GetModule(ServiceHelper.SolutionGraph, selectedSlot);
            }
            var persitenceManager = new UserSelectorAccessoryChooserPersistenceManager(ServiceHelper.Logger, module,
                                                                                       ServiceHelper.UserSelectionService);
            Content = new MasterViewModel(userSelectorAccessoryChooser, persitenceManager);
        }

        public override void Dispose()
        {
            base.Dispose();
            _internalCatalogItems = null;
        }

        private bool OnApplySelectionCommandCanExecute()
        {
            // The chooser alone decides whether applying is allowed. Without a chooser, applying
            // is never allowed.
            return Content != null && Content.ApplySelectionCommandCanExecute();
        }

        private void OnApplySelectionCommandExecute()
        {
            // A direct call that cannot apply just closes the popup and saves nothing.
            if (!OnApplySelectionCommandCanExecute())
            {
                ClosePopupCommand.Execute(null).Wait();
                return;
            }

            // Collects extra data saved with the choice: serialized graph path values under the
            // accessory type id, or the formatted user selections under "UserSelections".
            var properties = new Dictionary<string, string>();

            var viewModel = Content as AccessoriesChooserViewModel;
            if (viewModel != null)
            {
                // Both lists are materialized once, so the save step and the replace step see the
                // same snapshot of the selection.
                var accessories = viewModel.SelectedAccessories.ToList();
                var graphPathValues = viewModel.SelectedGraphPathValues.ToList();

                AddGraphPathValuesProperty(properties, graphPathValues, viewModel, _internalCatalogItems);

                // Saving and replacing are independent. Saving depends on a UI setting, and
                // replacing is skipped whenever the core places by catalog.
                if (UISettings.SaveAccessoryChoice)
                {
                    SaveAccessoryChoice(_internalCatalogItems, viewModel.SelectedAccessoryGroup.AccessoryGroup,
                                    viewModel.AccessoryType, accessories, graphPathValues, properties);
                }

                if (!Core.IsPlaceByCatalog)
                {
                    ReplaceAccessoriesInBusinesContext(accessories, properties, graphPathValues);
                }

                // close popup.
                if (ClosePopupCommand != null) ClosePopupCommand.Execute(viewModel.AccessoryType).Wait();
            }

            var userSelectorAccessoryChooserViewModel = Content as MasterViewModel;
            if (userSelectorAccessoryChooserViewModel != null)
            {
                // When the persistence manager has no article list, nothing is saved or replaced,
                // but the popup still closes below.
                if (userSelectorAccessoryChooserViewModel.PersistenceManager.Mlfbs != null)
                {
                    // Item1 of each tuple is the article number used for saving and replacing.
                    var mlfBs = userSelectorAccessoryChooserViewModel.PersistenceManager.Mlfbs.Select(tuple => tuple.Item1).ToList();

                    if (UISettings.SaveAccessoryChoice)
                    {
                        var toConfiguration = UserSelectionHelper.GetFormattedUserSelections(userSelectorAccessoryChooserViewModel.PersistenceManager.Model);
                        properties.Add("UserSelections", toConfiguration);
                        SaveAccessoryChoice(_internalCatalogItems, userSelectorAccessoryChooserViewModel.UserSelectorAccessoryChooser, mlfBs, properties);
                    }

                    if (!Core.IsPlaceByCatalog)
                    {
                        ReplaceAccessoriesInBusinesContext(mlfBs, properties);
                    }
                }

                // close popup.
                if (ClosePopupCommand != null) ClosePopupCommand.Execute(userSelectorAccessoryChooserViewModel.UserSelectorAccessoryChooser).Wait();
            }
        }

        /// <summary>
        /// The graph path values are serialized before the guards, but the result is only added
        /// when catalog items exist, the accessory type id is non-empty, and the product property
        /// "SaveGraphPathValues" of that type is true. That property defaults to false. For
        /// example, type id "T1" with the property set stores properties["T1"] = the serialized
        /// string.
        /// </summary>
        private void AddGraphPathValuesProperty(Dictionary<string, string> properties, IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValues, AccessoriesChooserViewModel accessoriesChooserViewModel, IEnumerable<CatalogItem> catalogItems)
        {
            var serializer = new GraphPathSerializer();
            var result = serializer.Serialize(graphPathValues);

            var accessoryTypeId = accessoriesChooserViewModel.AccessoryType;

            if (catalogItems == null)
                return;

            if (string.IsNullOrEmpty(accessoryTypeId))
                return;

            var save = ServiceHelper.ProductService.GetPropertyValueById(accessoryTypeId, "SaveGraphPathValues", false).AsBool();
            if (!save)
                return;

            properties.Add(accessoryTypeId, result);
        }

        private void OnSelectionChanged()
        {
            RefreshCommand();
        }

        /// <summary>
        /// additionalInfos must be an IList of CatalogItem. Any other value, or an empty list, sets
        /// CloseAgain and leaves Content unchanged.
        /// </summary>
        public override void Refresh(object additionalInfos)
        {
            base.Refresh(additionalInfos);

            var internalMlfbs = additionalInfos as IList<CatalogItem>;
            if (internalMlfbs == null || !internalMlfbs.Any())
            {
                CloseAgain = true;
                return;
            }
            // Example: three items of which two are articles leave a list of two. If none are
            // articles, the popup is also flagged to close again.
            _internalCatalogItems = internalMlfbs.Where(item => item.IsArticle).ToList();

            if (!_internalCatalogItems.Any())
            {
                CloseAgain = true;
                return;
            }

            // The meta information is built for both cases, but only the
            // AccessoriesChooserViewModel branch uses it.
            var metaInfos = new ArticleChooserMetaInfos
                                {
                                    Logger = ServiceHelper.Logger,
                                    AccessoryTypeService = ServiceHelper.AccessoryTypeService,
                                    ConfigurationWizardService = ServiceHelper.ConfigurationWizardService,
                                    LocaleAppComponent = ServiceHelper.CultureService,
                                    ProductService = ServiceHelper.ProductService,
                                    SolutionGraph = ServiceHelper.SolutionGraph,
                                    MlfbSearchService = ServiceHelper.MlfbSearchService,
                                    Slots = Core.SelectedSlots,
                                    DeviceTypeId = null
                                };
            // The query stops at the first article whose "UserSelectorAccessoryChooser" property
            // is not null. The string value of that property then selects the user-selector
            // chooser.
            var userSelectorAccessoryChooser =
                _internalCatalogItems.Select(
                    catalogItem =>
                    ServiceHelper.ProductService.GetPropertyValueById(catalogItem.Mlfb,
                                                                      "UserSelectorAccessoryChooser")).Where(
                                                                          item => !item.IsNull).FirstOrDefault();
            if (userSelectorAccessoryChooser != null)
            {
                DefineUserSelectorAccessoryChooserContent(userSelectorAccessoryChooser.AsString());
            }
            else
            {
                DefineAccessoriesChooserContent(metaInfos);
            }
            // The handler is removed from the current Content in UnregistEvents.
            Content.SelectionChanged += OnSelectionChanged;

            // The chooser is refreshed before the command state is re-evaluated, so that
            // can-execute reflects the chooser's loaded state.
            Content.Refresh();
            RefreshCommand();
        }

        internal override void RefreshCommand()
        {
            base.RefreshCommand();

            // The command exists only between RegistCommands and UnregistCommands, so it may be
            // null here.
            if (ApplySelectionCommand != null)
            {
                ApplySelectionCommand.RaiseCanExecuteChanged();
            }
        }

        internal override void RegistCommands()
        {
            base.RegistCommands();

            ApplySelectionCommand = new DelegateCommand(OnApplySelectionCommandExecute, OnApplySelectionCommandCanExecute);
        }

        private void ReplaceAccessoriesInBusinesContext(IEnumerable<string> accessoriesMlfbs, Dictionary<string, string> properties)
        {
            // User-selector choices have no graph path values, so an empty list is passed on.
            ReplaceAccessoriesInBusinesContext(accessoriesMlfbs, properties, new List<KeyValuePair<string, IScalarTypeDictionary<string,object>>>());
        }

        private void ReplaceAccessoriesInBusinesContext(IEnumerable<string> accessoriesMlfbs, Dictionary<string, string> properties, IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValues)
        {
            var command = new ReplaceAccessoriesCommand();

            // The input is materialized at most once. The same list instances are shared by every
            // ModuleAccessories entry built below.
            var mlfbList = (accessoriesMlfbs as IList<string>) ?? accessoriesMlfbs.ToList();
            var graphPathValueList = (graphPathValues as IList<KeyValuePair<string, IScalarTypeDictionary<string, object>>>) ?? graphPathValues.ToList();

            var configuration = Core.SelectedSlots;

            // Adds one entry for each selected slot whose module resolves and has an accessories
            // type. All entries share the same article list, properties dictionary and graph path
            // list.
            foreach (var slot in configuration)
            {
                var module = SlotHelper.GetModule(ServiceHelper.SolutionGraph, slot);
                if (null == module) continue;
                if (ServiceHelper.AccessoryTypeService.HasAccessoriesType(ServiceHelper.SolutionGraph, module.Mlfb,
                                                                          slot))
                {
                    var moduleAccessories = new ModuleAccessories
                                                {
                                                    Accessories = mlfbList,
                                                    Target = module,
                                                    Properties = properties,
                                                    GraphPathValues = graphPathValueList
                                                };
                    command.Accessories.Add(moduleAccessories);
                }
            }

            // With no eligible module, nothing is executed and CanSelectNextSlot keeps its value.
            if (!command.Accessories.Any())
            {
                return;
            }

            // CanSelectNextSlot is cleared and the device is assigned before the command runs.
            Core.CanSelectNextSlot = false;
            command.Device = Core.CurrentDevice;
            ((CompositeCommand)command).Execute(null);
        }

        /// <summary>
        /// Save the made AccessoryChoice
        /// </summary>
        private void SaveAccessoryChoice(IEnumerable<CatalogItem> catalogItems, IBusinessObject selectedAccessoryGroup, string accessoryType, IEnumerable<string> articles, IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValues, Dictionary<string, string> properties)
        {
            // An empty accessory type also throws. This check runs before the silent return for
            // missing catalog items.
            if (string.IsNullOrEmpty(accessoryType))
            {
                throw new ArgumentNullException("accessoryType");
            }

            if (catalogItems == null)
                return;
            if (selectedAccessoryGroup == null)
                return;

            // Gets the selection stored on the core for this accessory type. The group branch
            // merges the properties into the existing Properties rather than replacing them.
            var accessoriesSelection = Core.GetAccessoriesSelection(accessoryType, true);
            accessoriesSelection.CatalogMlfbs = catalogItems.Select(item => item.Mlfb).ToList();
            accessoriesSelection.SelectedGroupId = selectedAccessoryGroup.Id;
            accessoriesSelection.AccessoryMlfbs = articles.ToList();
            accessoriesSelection.Properties.Add(properties);

            // Marks the accessories as changed by the user and notifies listeners of the updated
            // selection for this type.
            Core.AccessoryChangedByUser = true;
            ServiceHelper.AccessoryTypeService.RaiseAccessoriesSelectionUpdated(accessoryType);
        }

        /// <summary>
        /// Same as the group overload but without a group id. It replaces Properties with the given
        /// dictionary instance, which is the same instance later handed to the replace command.
        /// </summary>
        private void SaveAccessoryChoice(IEnumerable<CatalogItem> catalogItems, string accessoryType, IEnumerable<string> articles, Dictionary<string, string> properties)
        {
            if (string.IsNullOrEmpty(accessoryType))
            {
                throw new ArgumentNullException("accessoryType");
            }

            if (catalogItems == null)
                return;

            var accessoriesSelection = Core.GetAccessoriesSelection(accessoryType, true);
            accessoriesSelection.CatalogMlfbs = catalogItems.Select(item => item.Mlfb).ToList();
            accessoriesSelection.Properties = properties;
            accessoriesSelection.AccessoryMlfbs = articles.ToList();

            Core.AccessoryChangedByUser = true;
            ServiceHelper.AccessoryTypeService.RaiseAccessoriesSelectionUpdated(accessoryType);
        }

        internal override void UnregistCommands()
        {
            base.UnregistCommands();

            // Clearing the command makes RefreshCommand skip raising can-execute changes.
            ApplySelectionCommand = null;
        }

        internal override void UnregistEvents()
        {
            base.UnregistEvents();

            // Content is null if Refresh returned early, so there is no handler to remove.
            if (Content != null)
            {
                Content.SelectionChanged -= OnSelectionChanged;
            }
        }

        #endregion
    }
}
