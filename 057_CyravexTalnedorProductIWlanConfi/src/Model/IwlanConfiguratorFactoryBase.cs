/*
 * Builds the option tree a user-selection configurator works on. CreateRootGraph makes a fresh
 * graph, adds a root node named by the derived class, then hands control to the derived
 * CreatePages, which chooses which protected page builders to call. Each builder adds one page
 * composition under the root, sometimes with nested sub-compositions, and then string, bool, int
 * and list options under them through UserSelectionConfiguratorCompositionHelper. The option and
 * list calls all pass the same ModelInitializer, created once in the constructor from the service
 * wrapper. The class also exposes two action collections and a device-conversion method that
 * yields no pairs.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model
{
    /// <summary>
    /// Abstract base: a derived class supplies the root node name and decides the page layout,
    /// while this class supplies the reusable page builders and the shared initializer.
    /// </summary>
    internal abstract class IwlanConfiguratorFactoryBase : IUserSelectionConfiguratorFactory
    {
        /// <summary>
        /// Read only inside CreateRootGraph, not in the constructor, so a derived implementation
        /// can rely on its own constructor having already run.
        /// </summary>
        protected abstract string RootNodeName { get; }
        /// <summary>
        /// Called once per CreateRootGraph, after the root exists. Whichever Create...Page methods
        /// the implementation calls on root determine which pages the graph contains.
        /// </summary>
        protected abstract void CreatePages(IGraph model, UserSelectionConfiguratorComposition root);

        /// <summary>
        /// Creates the single IwlanModelInitializer that every option and list in this factory is
        /// given. ModelInitializer has no setter, so it cannot be replaced after construction.
        /// </summary>
        protected IwlanConfiguratorFactoryBase(ServiceWrapper serviceWrapper)
        {
            ModelInitializer = new IwlanModelInitializer(serviceWrapper);
        }

        /// <summary>
        /// Settable only from derived classes. Nothing in this base assigns it, so it stays null
        /// unless a derived class sets it.
        /// </summary>
        public IEnumerable<IArticleAction> ArticleActions { get; protected set; }

        public IModelInitializer ModelInitializer { get; }

        /// <summary>
        /// Same pattern as ArticleActions: nothing in this base assigns it, so it stays null until
        /// a derived class does.
        /// </summary>
        public IEnumerable<ITriggeredAction> TriggeredActions { get; protected set; }

        /// <summary>
        /// Ignores both arguments and returns an empty sequence, so callers receive no key/value
        /// pairs for any device.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> ConvertOldProjectDevice(ISolutionGraph solutionGraph, Device identifiable)
        {
            return Enumerable.Empty<KeyValuePair<string, string>>();
        }

        /// <summary>
        /// Adds AccessoryPage under root with five list options directly beneath it. Unlike the
        /// other pages, it has no sub-compositions and no scalar options.
        /// </summary>
        protected void CreateAccessoryPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            var accessoryComposition = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "AccessoryPage", root);
            // List options take only the model, a name, the parent and ModelInitializer. They get
            // neither the trailing flag nor the integer pair the option helpers receive.
            UserSelectionConfiguratorCompositionHelper.AddList(model, "CableList", accessoryComposition, ModelInitializer);
            UserSelectionConfiguratorCompositionHelper.AddList(model, "SmallPartList", accessoryComposition, ModelInitializer);
            UserSelectionConfiguratorCompositionHelper.AddList(model, "PowerSupplyList", accessoryComposition, ModelInitializer);
            UserSelectionConfiguratorCompositionHelper.AddList(model, "RcoaxAccessoryList", accessoryComposition, ModelInitializer);
            UserSelectionConfiguratorCompositionHelper.AddList(model, "PlugsList", accessoryComposition, ModelInitializer);
        }

        /// <summary>
        /// Builds the largest page: DeviceConfiguratorPage with four child compositions, each
        /// created before the options that name it as parent. Several option names repeat across
        /// these children (Device, Count, Error, InfoText, the Sfp, plug and kit strings); the
        /// duplicates are attached to different parent compositions.
        /// </summary>
        protected void CreateDeviceConfiguratorPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            var deviceConfiguratorComposition = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "DeviceConfiguratorPage", root);
            // AccessPointComposition is a child of the configurator page, not of root, so its
            // options sit two levels below the root composition.
            var accessPointComposition = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "AccessPointComposition", deviceConfiguratorComposition);
            UserSelectionConfiguratorCompositionHelper.AddList(model, "InterfaceList", accessPointComposition, ModelInitializer);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Device", accessPointComposition, ModelInitializer, false);
            // Count here receives 0 and int.MaxValue. The other Count options in this class
            // (client, client selector, device) all receive 1 and 96, so this is the only Count
            // given 0.
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "Count", accessPointComposition, ModelInitializer, 0, int.MaxValue, false);
            UserSelectionConfiguratorCompositionHelper.AddList(model, "AccessoryList", accessPointComposition, ModelInitializer);
            // Most access-point options hang from this selector composition. It is a sibling of
            // AccessPointComposition under the configurator page, not its child.
            var accessPointSelectorComposition = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "AccessPointSelectorComposition", deviceConfiguratorComposition);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "Error", accessPointSelectorComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "InfoText", accessPointSelectorComposition, ModelInitializer, false);
            // The final bool argument varies from option to option (true for RCoaxFrequency, false
            // for Error and InfoText). Its effect lies in the helper, so keep each option's value
            // when copying or moving lines.
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "RCoaxFrequency", accessPointSelectorComposition, ModelInitializer, true);
            // RCoaxLength receives 20 and 10000, a pair no other int option on this composition
            // shares.
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "RCoaxLength", accessPointSelectorComposition, ModelInitializer, 20, 10000, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "RCoaxInjectPosition", accessPointSelectorComposition, ModelInitializer, true);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "RCoaxSplitterCableLength", accessPointSelectorComposition, ModelInitializer, true);
            // NoRCoaxCountAp and InternalCountAp below share 96 as their second integer but differ
            // in the first: 1 here versus 0 there.
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "NoRCoaxCountAp", accessPointSelectorComposition, ModelInitializer, 1, 96, true);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "NeedCentralManagementForAp", accessPointSelectorComposition, ModelInitializer, true);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "CentralManagementShouldBeRedundant", accessPointSelectorComposition, ModelInitializer, true);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Placement", accessPointSelectorComposition, ModelInitializer, true);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "NeedEec", accessPointSelectorComposition, ModelInitializer, true);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "ConformalCoating", accessPointSelectorComposition, ModelInitializer, true);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "CableType", accessPointSelectorComposition, ModelInitializer, true);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "InternalAntenna", accessPointSelectorComposition, ModelInitializer, true);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "Redundancy", accessPointSelectorComposition, ModelInitializer, true);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "RCoaxCabinetBushing", accessPointSelectorComposition, ModelInitializer, true);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "RCoaxIsPlacedOutside", accessPointSelectorComposition, ModelInitializer, true);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "RCoaxApBushingCableLength", accessPointSelectorComposition, ModelInitializer, true);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "RCoaxApLpCableLength", accessPointSelectorComposition, ModelInitializer, true);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "RCoaxSsdLpCableLength", accessPointSelectorComposition, ModelInitializer, true);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "RCoaxBushingAntennaCableLength", accessPointSelectorComposition, ModelInitializer, true);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "RCoaxLpAntennaCableLength", accessPointSelectorComposition, ModelInitializer, true);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "RCoaxApAntennaCableLength", accessPointSelectorComposition, ModelInitializer, true);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "RCoaxPowerSplitterInformation", accessPointSelectorComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "RCoaxCountApText", accessPointSelectorComposition, ModelInitializer, false);
            // RCoaxStrippingToolsCount gets 0 and 99, and RCoaxClipDistance below gets 50 and 120.
            // Every int option carries its own pair, so each must be changed individually.
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "RCoaxStrippingToolsCount", accessPointSelectorComposition, ModelInitializer, 0, 99, true);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "RCoaxRecommendedClipsOption", accessPointSelectorComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "RCoaxUseSpacer", accessPointSelectorComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "RCoaxClipDistance", accessPointSelectorComposition, ModelInitializer, 50, 120, true);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "WarningSegmentLength", accessPointSelectorComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "IsControllerActiv", accessPointSelectorComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "ShowRCoaxMontage", accessPointSelectorComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "InternalCountAp", accessPointSelectorComposition, ModelInitializer, 0, 96, false);
            // RCoaxSegmentCount receives 0 and 1000, the widest pair on this composition after
            // RCoaxLength.
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "RCoaxSegmentCount", accessPointSelectorComposition, ModelInitializer, 0, 1000, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "AccessPoint", accessPointSelectorComposition, ModelInitializer, true);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "RCoaxInternalTextFromAp", accessPointSelectorComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "RCoaxInternalTextFromLp", accessPointSelectorComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "RCoaxInternalTextFromBushing", accessPointSelectorComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "SfpPortsCount", accessPointSelectorComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "SfpPortFirst", accessPointSelectorComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "SfpPortSecond", accessPointSelectorComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "DevicePlug", accessPointSelectorComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "KeyPlug", accessPointSelectorComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "MontageKit", accessPointSelectorComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "NeedRealTime", accessPointSelectorComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "ControllerMlfb", accessPointSelectorComposition, ModelInitializer, false);
            // ClientComposition mirrors AccessPointComposition's four entries. The only difference
            // is that Count receives 1 and 96 instead of 0 and int.MaxValue.
            var clientComposition = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "ClientComposition", deviceConfiguratorComposition);
            UserSelectionConfiguratorCompositionHelper.AddList(model, "InterfaceList", clientComposition, ModelInitializer);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Device", clientComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "Count", clientComposition, ModelInitializer, 1, 96, false);
            UserSelectionConfiguratorCompositionHelper.AddList(model, "AccessoryList", clientComposition, ModelInitializer);
            // The client selector reuses a subset of the access-point selector names and adds
            // Count, PlacementOption and Client. It passes false as the final flag for every
            // option, including CableType and InternalAntenna, which are passed true on the
            // access-point selector.
            var clientSelectorComposition = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "ClientSelectorComposition", deviceConfiguratorComposition);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "Error", clientSelectorComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "Count", clientSelectorComposition, ModelInitializer, 1, 96, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "InfoText", clientSelectorComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "PlacementOption", clientSelectorComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Client", clientSelectorComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "CableType", clientSelectorComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "InternalAntenna", clientSelectorComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "SfpPortsCount", clientSelectorComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "SfpPortFirst", clientSelectorComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "SfpPortSecond", clientSelectorComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "DevicePlug", clientSelectorComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "KeyPlug", clientSelectorComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "MontageKit", clientSelectorComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "NeedRealTime", clientSelectorComposition, ModelInitializer, false);
        }

        /// <summary>
        /// DevicePage puts country data and two warning flags directly on the page, and the
        /// per-device options on a DeviceComposition child.
        /// </summary>
        protected void CreateDevicePage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            var devicePageComposition = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "DevicePage", root);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Country", devicePageComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "InternalCountryIso", devicePageComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "AntennaConnectionCountWarning", devicePageComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "KeyPlugWarning", devicePageComposition, ModelInitializer, false);
            // NeedRcoax is the only option on this page passed true as the final flag.
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "NeedRcoax", devicePageComposition, ModelInitializer, true);
            // DeviceComposition holds the same four entries as ClientComposition (Count again
            // receiving 1 and 96), plus ControllerRedundant and the Sfp, plug, kit and
            // NeedRealTime options.
            var deviceComposition = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "DeviceComposition", devicePageComposition);
            UserSelectionConfiguratorCompositionHelper.AddList(model, "InterfaceList", deviceComposition, ModelInitializer);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Device", deviceComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "Count", deviceComposition, ModelInitializer, 1, 96, false);
            UserSelectionConfiguratorCompositionHelper.AddList(model, "AccessoryList", deviceComposition, ModelInitializer);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "ControllerRedundant", deviceComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "SfpPortsCount", deviceComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "SfpPortFirst", deviceComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "SfpPortSecond", deviceComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "DevicePlug", deviceComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "KeyPlug", deviceComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "MontageKit", deviceComposition, ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "NeedRealTime", deviceComposition, ModelInitializer, false);
        }


        /// <summary>
        /// Being static, it uses no instance member and so passes no ModelInitializer. The page is
        /// added as a bare composition with nothing beneath it.
        /// </summary>
        protected static void CreateOverviewPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            UserSelectionConfiguratorCompositionHelper.AddComposition(model, "OverviewPage", root);
        }

        /// <summary>
        /// Adds ResultPage as an empty composition. No options are added, so ModelInitializer is
        /// not passed even though this is an instance method.
        /// </summary>
        protected void CreateResultPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            UserSelectionConfiguratorCompositionHelper.AddComposition(model, "ResultPage", root);
        }

        /// <summary>
        /// Each call returns a new, independent graph. The steps run in a fixed order: create the
        /// graph, enable aggregate change events, add the root, then let the derived class add
        /// pages.
        /// </summary>
        public IGraph CreateRootGraph()
        {
            var model = new GraphFactory().CreateGraph();
            // Set before any node is added, so the flag is already on while the root and every
            // page option are created.
            model.RaiseAggregatesObjectChanged = true;
            // The root composition returned here is the parent every page builder attaches its
            // page to.
            var root = UserSelectionConfiguratorCompositionHelper.AddRoot(model, RootNodeName);

            // Control passes to the derived class, which calls the protected Create...Page methods
            // with this same model and root.
            CreatePages(model, root);
            return model;
        }

        /// <summary>
        /// SystemConfiguratorPage reuses the names Country, NeedRealTime, NeedRcoax and
        /// InternalCountryIso. It passes true for Country and NeedRealTime, whereas DevicePage and
        /// the selector compositions pass false for those names; NeedIpcfMc appears only here.
        /// </summary>
        protected void CreateSystemConfiguratorPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            var systemConfiguratorComposition = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "SystemConfiguratorPage", root);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Country", systemConfiguratorComposition, ModelInitializer, true);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "NeedRealTime", systemConfiguratorComposition, ModelInitializer, true);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "NeedRcoax", systemConfiguratorComposition, ModelInitializer, true);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "NeedIpcfMc", systemConfiguratorComposition, ModelInitializer, true);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "InternalCountryIso", systemConfiguratorComposition, ModelInitializer, false);
        }
    }
}
