/*
 * Builds and filters the per-device-type view models used for delivery. It reads the ipc type
 * groups from the family structure in the file at IpcCapdFilePath and loads each type's product
 * definition graph. From that graph it derives the subfamily, price group and first graphic, then
 * applies any delivery overrides found in the change set. The type groups, the full view model
 * list and the type structures are kept in static fields, filled by the first call that yields a
 * non-empty result and reused after that. GetDeliveryItems and GetIpcTypeGroups feed the grouping
 * and filtering methods, which either narrow a given list or rebuild models from the cached
 * groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Business.ProductDefinition.Extension.Helper;
using Business.ProductDefinition.Extension.Structure;
using Cyravex.Base.Services;
using Cyravex.Base.Settings;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Helper.Ipc;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Graphics;
using Cyravex.Business.ProductDefinition.Model.Prices;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Collections;
using Cyravex.Graph;
using Cyravex.Text;
using IpcPromotionTool.Base.IpcPromotionTool.Settings;

namespace IpcPromotionTool.Base.IpcPromotionTool.DeliveryItems
{
    public static class DeliveryItemHelper
    {
        /// <summary>
        /// Cache of ipc type groups filled by GetIpcTypeGroups, which also locks on the object it
        /// holds; nothing here clears it once it is filled.
        /// </summary>
        private static IEnumerable<Group> _ipcTypeGroups = new List<Group>();
        /// <summary>
        /// Cache of the full view model list built by GetDeliveryItems, including types that are
        /// not delivered by default.
        /// </summary>
        private static IEnumerable<DeliveryItemViewModel> _ipcDeliveryItemViewModels = new List<DeliveryItemViewModel>();
        /// <summary>
        /// Cache of product definition graphs, one per cached type group and in the same order,
        /// used by the Mlfb part of the search.
        /// </summary>
        private static IEnumerable<IProductDefinitionGraph> _ipcTypeStuctures = new List<IProductDefinitionGraph>();

        /// <summary>
        /// Group name that GetDeliveryItemsByGroup treats as having no subfamily filter, so it
        /// answers with the whole list.
        /// </summary>
        public const string AllIpcTypesSelector = "IpcTypesAll";

        /// <summary>
        /// filters the device type view models by the global delivery state (the <see cref="DeliveryItemViewModel.AvailableInRegionalVersion"/>-property)
        /// </summary>
        /// <param name="deliveryItemViewModels"></param>
        /// <param name="appSettings"></param>
        /// <param name="ipcService"></param>
        /// <param name="changeSetGraph"></param>
        /// <returns></returns>
        public static IEnumerable<DeliveryItemViewModel> FilterDeliveryItemViewModelsByDeliveryState(IEnumerable<DeliveryItemViewModel> deliveryItemViewModels,
                                                                                                     IAppSettings appSettings,
                                                                                                     IIpcService ipcService,
                                                                                                     IChangeSetGraph changeSetGraph)
        {
            // Reuses the input when it is already a list, so it is enumerated only once. Apart
            // from this emptiness check the input is not used: the result is rebuilt from the type
            // groups.
            var allDeviceTypeViewModels = deliveryItemViewModels as IList<DeliveryItemViewModel> ?? deliveryItemViewModels.ToList();

            if (!allDeviceTypeViewModels.Any())
                return allDeviceTypeViewModels;

            var ipcTypeGroups = GetIpcTypeGroups(appSettings, ipcService);
            var viewModels = new List<DeliveryItemViewModel>();

            // Change-set overrides are read once here, then matched to each type by its group id
            // below.
            var ipcPropertiesList = InputElementsHelper.GetInputElementProperties(changeSetGraph)
                                                               .ToList();

            foreach (var group in ipcTypeGroups)
            {
                // Types that are not delivered by default are dropped before overrides are looked
                // at, so a change set can only remove a type here, never add one: Delivery false
                // with an override of true is still skipped.
                if (!group.Delivery) continue;

                // The cast yields null when the service returns something that is not a product
                // definition graph; GetSubFamily, GetPriceGroup and GetGraphic then return null.
                var ipcTypeGraph = ipcService.GetIpcTypeStructure(group.Name, appSettings.IpcCapdFilePath) as IProductDefinitionGraph;
                // IsNew is read as a string. A missing or non-string property counts as false,
                // while a string other than true or false (in any case) makes bool.Parse throw
                // FormatException.
                var isNew = bool.Parse(group.GetProperty("IsNew") as string ?? bool.FalseString);

                var model = new DeliveryItemViewModel(group,
                                                      GetSubFamily(group, ipcTypeGraph),
                                                      GetPriceGroup(ipcTypeGraph),
                                                      GetGraphic(ipcTypeGraph),
                                                      isNew,
                                                      ipcTypeGraph)
                    {IpcBaseMlfb = ipcService.GetBaseMlfb(ipcTypeGraph, group)};

                // check whether changes were done which overruled the current device state
                var ipcProperties = ipcPropertiesList.FirstOrDefault(item => item.TargetBusinessObjectName == model.DeviceTypeId);

                if (null == ipcProperties)
                {
                    // no changes were done
                    model.AvailableInRegionalVersion = group.Delivery;
                }
                else
                {
                    // changes were done, overrule the current device state
                    model.SetViewModelProperties(ipcProperties);
                }

                // Example: a group with Delivery true and an override whose Delivery is "False"
                // ends with the flag false, so the type is left out.
                if (model.AvailableInRegionalVersion)
                    viewModels.Add(model);
            }

            return viewModels;
        }

        public static IEnumerable<DeliveryItemViewModel> FilterDeliveryItemViewModelsBySearchString(string searchString,
                                                                                                    bool caseSensitive,
                                                                                                    IEnumerable<DeliveryItemViewModel> ipcDeviceTypesWithGraphics,
                                                                                                    IAppSettings appSettings,
                                                                                                    IIpcService ipcService,
                                                                                                    ITextProvider<string> textAppComponent)
        {
            var filteredItemViewModels = new List<DeliveryItemViewModel>();
            // With a case-insensitive search every compared text is upper-cased, so "ab" becomes
            // "AB" and matches the group name "Xab1" through "XAB1"; searchString must not be
            // null.
            var comparableSearchString = caseSensitive ? searchString : searchString.ToUpper();

            var ipcTypeStructures = GetIpcTypeStuctures(appSettings, ipcService);

            // The already upper-cased text is also normalized as an Mlfb, and each cached type
            // structure is asked whether that Mlfb preselects options in it.
            var mlfbSearchObject = IpcQueries.NormalizeMlfb(comparableSearchString, true);

            var ipcTypeStuctureByMlfb = ipcTypeStructures.Where(ipcTypeStructure => ipcService.PreSelectIpcOptions(ipcTypeStructure, mlfbSearchObject, false))
                                                         .ToList();

            foreach (var deliveryItemViewModel in ipcDeviceTypesWithGraphics)
            {
                var dispText = string.Empty;
                var groupName = string.Empty;

                // Items without a group or price group compare against empty strings; an empty
                // search text matches every item, since every string contains it.
                if (null != deliveryItemViewModel.Group)
                {
                    dispText = deliveryItemViewModel.Group.Text;
                    groupName = deliveryItemViewModel.Group.Name;
                }

                var priceGroup = string.Empty;
                if (null != deliveryItemViewModel.PriceGroup)
                    priceGroup = deliveryItemViewModel.PriceGroup.Name;

                if (!caseSensitive)
                {
                    dispText = dispText.ToUpper();
                    groupName = groupName.ToUpper();
                    priceGroup = priceGroup.ToUpper();
                }

                // An item matches if its display text, group name or price group name contains the
                // search text. It also matches if an Mlfb-matched structure's selected product
                // type name equals the group name exactly, with both sides upper-cased when the
                // search is case-insensitive.
                if (dispText.Contains(comparableSearchString) ||
                    groupName.Contains(comparableSearchString) ||
                    priceGroup.Contains(comparableSearchString) ||
                    ipcTypeStuctureByMlfb.Any(structure => (caseSensitive
                                                                            ? structure.GetSelectedProductType().Name
                                                                            : structure.GetSelectedProductType().Name.ToUpper()) == groupName))
                    filteredItemViewModels.Add(deliveryItemViewModel);
            }

            return filteredItemViewModels;
        }

        /// <summary>
        ///     Gets the view models for all ipc device types with delivery information
        /// </summary>
        /// <param name="appSettings"></param>
        /// <param name="ipcService"></param>
        /// <param name="changeSetGraph"></param>
        /// <returns></returns>
        public static IEnumerable<DeliveryItemViewModel> GetDeliveryItems(IAppSettings appSettings,
                                                                          IIpcService ipcService,
                                                                          IChangeSetGraph changeSetGraph)
        {
            // Returns the cached list when one exists; an empty result is not kept, so the next
            // call builds the list again.
            lock (_ipcDeliveryItemViewModels)
            {
                if (null != _ipcDeliveryItemViewModels && _ipcDeliveryItemViewModels.Any())
                    return _ipcDeliveryItemViewModels;

                var ipcTypeGroups = GetIpcTypeGroups(appSettings,
                                                     ipcService);
                var viewModels = new List<DeliveryItemViewModel>();

                // The change set is read only while the cache is being built; later calls passing
                // another change set get the list built from the first one.
                var ipcPropertiesList = InputElementsHelper.GetInputElementProperties(changeSetGraph)
                                                               .ToList();

                // Unlike the delivery filter, this turns every type group into a model, whether it
                // is delivered or not.
                foreach (var group in ipcTypeGroups)
                {
                    var ipcTypeGraph = ipcService.GetIpcTypeStructure(group.Name, appSettings.IpcCapdFilePath) as IProductDefinitionGraph;
                    var isNew = bool.Parse(group.GetProperty("IsNew") as string ?? bool.FalseString);

                    var model = new DeliveryItemViewModel(group,
                                                          GetSubFamily(group, ipcTypeGraph),
                                                          GetPriceGroup(ipcTypeGraph),
                                                          GetGraphic(ipcTypeGraph),
                                                          isNew,
                                                          ipcTypeGraph)
                        {IpcBaseMlfb = ipcService.GetBaseMlfb(ipcTypeGraph, group)};

                    // check whether changes were done which overruled the current device state
                    var ipcProperties = ipcPropertiesList.FirstOrDefault(item => item.TargetBusinessObjectName == model.DeviceTypeId);

                    if (null == ipcProperties)
                    {
                        // no changes were done
                        model.AvailableInRegionalVersion = group.Delivery;
                    }
                    else
                    {
                        // changes were done, overrule the current device state
                        model.SetViewModelProperties(ipcProperties);
                    }

                    viewModels.Add(model);
                }

                // Stored for all later calls, including the ones made through
                // GetDeliveryItemsByGroup.
                _ipcDeliveryItemViewModels = viewModels;

                return _ipcDeliveryItemViewModels;
            }
        }

        public static IEnumerable<DeliveryItemViewModel> GetDeliveryItemsByGroup(Group group, IAppSettings appSettings, IIpcService ipcService, IChangeSetGraph changeSetGraph)
        {
            var deliveryItemViewModels = new List<DeliveryItemViewModel>();

            // Works on the cached list, so the sentinel case returns the same instance that
            // GetDeliveryItems holds.
            var deliveryItemViewModelList = GetDeliveryItems(appSettings, ipcService, changeSetGraph);

            if (@group.Name == AllIpcTypesSelector)
                return deliveryItemViewModelList;

            foreach (var viewmodel in deliveryItemViewModelList)
            {
                // The type graph is loaded again for each item to find its subfamily, instead of
                // reading the model's SubFamily.
                var ipcTypeGraph = ipcService.GetIpcTypeStructure(viewmodel.Group.Name, appSettings.IpcCapdFilePath) as IProductDefinitionGraph;

                if (null == viewmodel.Group)
                    continue;

                var subfamily = GetSubFamily(viewmodel.Group, ipcTypeGraph);

                if (null == subfamily)
                    continue;

                // Only items whose subfamily name equals the given group name are kept; items
                // without a subfamily never match.
                if (subfamily.Name == group.Name)
                    deliveryItemViewModels.Add(viewmodel);
            }

            return deliveryItemViewModels;
        }

        /// <summary>
        /// Collects the subfamily groups of all ipc types. It is not cached, so each call loads the
        /// family structure and every type graph again.
        /// </summary>
        public static IEnumerable<Group> GetDeviceFamilyTypes(IAppSettings appSettings, IIpcService ipcService)
        {
            var subTypeList = new List<Group>();
            var deviceFamilyStructure = ipcService.GetIpcFamilyStructure(appSettings.IpcCapdFilePath);
            var ipcTypeGroups = ipcService.GetIpcTypes(deviceFamilyStructure).OfType<Group>().ToList();

            foreach (var group in ipcTypeGroups)
            {
                var ipcTypeGraph = GetIpcTypeStructure(group.Name, appSettings, ipcService);

                if (null != ipcTypeGraph)
                {
                    var subFamilyGroup = ipcTypeGraph.GetParentGroup(group);

                    // Parent groups not flagged as a subfamily are ignored, as in GetSubFamily.
                    if ((null != subFamilyGroup) && (subFamilyGroup.IsSubFamily))
                        subTypeList.Add(subFamilyGroup);
                }
            }

            // Several types can share one subfamily; Distinct uses Group's equality to keep it
            // once, and the sequence is evaluated lazily over the filled list.
            return subTypeList.Distinct();
        }

        public static Graphic GetGraphic(IProductDefinitionGraph ipcTypeGraph)
        {
            // A null graph gives null; otherwise the result is the first graphic, or null when the
            // graph has none.
            return ipcTypeGraph == null ? null : ipcTypeGraph.GetGraphics().FirstOrDefault();
        }

        /// <summary>
        ///     Gets all ipc device types, in no specific order.
        /// </summary>
        /// <param name="appSettings"></param>
        /// <param name="ipcService"></param>
        /// <returns></returns>
        private static IEnumerable<Group> GetIpcTypeGroups(IAppSettings appSettings,
                                                           IIpcService ipcService)
        {
            // Same caching scheme as GetDeliveryItems: filled once with a non-empty list, and
            // rebuilt on every call while it stays empty.
            lock (_ipcTypeGroups)
            {
                if (null != _ipcTypeGroups && _ipcTypeGroups.Any())
                    return _ipcTypeGroups;

                var deviceFamilyStructure = ipcService.GetIpcFamilyStructure(appSettings.IpcCapdFilePath);
                _ipcTypeGroups = ipcService.GetIpcTypes(deviceFamilyStructure).OfType<Group>()
                                                                              .ToList();

                return _ipcTypeGroups;
            }
        }

        /// <summary>
        /// gets the ipc device type structure
        /// </summary>
        /// <param name="ipcDeviceTypeName"></param>
        /// <param name="appSettings"></param>
        /// <param name="ipcService"></param>
        /// <returns></returns>
        public static IProductDefinitionGraph GetIpcTypeStructure(string ipcDeviceTypeName, IAppSettings appSettings, IIpcService ipcService)
        {
            // Reads the structure from the file at IpcCapdFilePath and returns null if the result
            // is not a product definition graph.
            return ipcService.GetIpcTypeStructure(ipcDeviceTypeName, appSettings.IpcCapdFilePath) as IProductDefinitionGraph;
        }

        private static List<IProductDefinitionGraph> GetIpcTypeStuctures(IAppSettings appSettings,
                                                                         IIpcService ipcService)
        {
            // Returns a copy of the cache so callers cannot change it; the structures follow the
            // order of the cached type groups.
            if (_ipcTypeStuctures.Any())
                return _ipcTypeStuctures.ToList();

            var ipcTypeGroups = GetIpcTypeGroups(appSettings,
                                                 ipcService)
                .ToList();

            _ipcTypeStuctures = ipcTypeGroups.Select(ipcTypeGroup => GetIpcTypeStructure(ipcTypeGroup.Name, appSettings, ipcService))
                                             .ToList();

            return _ipcTypeStuctures.ToList();
        }

        private static PriceGroup GetPriceGroup(IProductDefinitionGraph ipcTypeGraph)
        {
            if (null == ipcTypeGraph)
                return null;

            // The price group of the type's selected product type; a missing graph gives null
            // above.
            return PriceGroupHelper.GetPriceGroupForElement(ipcTypeGraph, 
                                                            ipcTypeGraph.GetSelectedProductType());
        }

        /// <summary>
        ///     Gets subfamily of an ipc device type. Returns null if there isn't any.
        /// </summary>
        /// <param name="ipcDeviceGroup"> </param>
        /// <param name="ipcTypeGraph"></param>
        /// <returns></returns>
        public static Group GetSubFamily(Group ipcDeviceGroup, IProductDefinitionGraph ipcTypeGraph)
        {
            // Only a parent group flagged IsSubFamily counts; a plain parent group also yields
            // null.
            if (ipcTypeGraph == null) return null;

            var subFamily = ipcTypeGraph.GetParentGroup(ipcDeviceGroup);

            if (null == subFamily) return null;

            if (!subFamily.IsSubFamily) return null;

            return subFamily;
        }

        /// <summary>
        /// Gives the same result as the overload above, with the parameters in reverse order.
        /// </summary>
        public static Group GetSubFamily(IProductDefinitionGraph ipcTypeGraph, Group ipc)
        {
            if (ipcTypeGraph == null)
                return null;

            var subFamily = ipcTypeGraph.GetParentGroup(ipc);

            if (null == subFamily)
                return null;

            return !subFamily.IsSubFamily ? null : subFamily;
        }

        /// <summary>
        /// fills the price group information specific for the region for all <paramref name="deliveryItemViewModels"/>
        /// </summary>
        /// <param name="deliveryItemViewModels"></param>
        /// <param name="ipcService"></param>
        /// <returns></returns>
        public static IEnumerable<DeliveryItemViewModel> SetRegionalPriceGroupsForPreview(
            IEnumerable<DeliveryItemViewModel> deliveryItemViewModels, IIpcService ipcService)

        {
            // Items are updated in place, and a list input comes back as the same instance.
            var deliveryItemViewModelList = deliveryItemViewModels as IList<DeliveryItemViewModel> ??
                                            deliveryItemViewModels.ToList();

            if (!deliveryItemViewModelList.Any())
                return deliveryItemViewModelList;

            deliveryItemViewModelList.ForEach(deliveryItemViewModel =>
            {
                // Uses the service overload that takes only the type name, unlike the lookups
                // above that also pass IpcCapdFilePath; each item needs a non-null Group.
                IXGraph ipcTypeStructure = ipcService.GetIpcTypeStructure(deliveryItemViewModel.Group.Name);
                // The price group becomes null when the service returns something other than a
                // PriceGroup; each assignment raises PropertyChanged.
                deliveryItemViewModel.PriceGroup = ipcService.GetPriceGroup(ipcTypeStructure) as PriceGroup;
            });

            return deliveryItemViewModelList;
        }
    }
}
