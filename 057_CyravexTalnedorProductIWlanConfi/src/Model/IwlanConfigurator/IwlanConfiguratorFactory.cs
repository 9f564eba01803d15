/*
 * Builds the IWLAN configurator on top of the factory base. The constructor stores two lazily
 * built sequences: the triggered actions and the article actions. The CreatePages override adds
 * the device, accessory and overview pages to the root composition. RootNodeName ties the
 * configurator to its root node through the name IwlanConfigurator. Every triggered action
 * receives the service wrapper and the base's ModelInitializer.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.ArticleActions;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions.AntennaSelector;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions.AntennaSelector.Visibility;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions.DeviceSelector;
using AccessoryArticles = Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.ArticleActions.AccessoryArticles;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator
{
    /// <summary>
    ///     This file defines the IwlanConfigurator itself and the create function for the UserSelectionEngine
    /// </summary>
    // ReSharper disable once ClassNeverInstantiated.Global
    internal class IwlanConfiguratorFactory : IwlanConfiguratorFactoryBase
    {
        public IwlanConfiguratorFactory(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
            // GetTriggeredActions is an iterator, so no action is built here. The actions are
            // created, and ModelInitializer is read, each time the sequence is enumerated, and
            // each enumeration creates fresh instances.
            TriggeredActions = GetTriggeredActions(serviceWrapper);
            // Deferred in the same way: each enumeration yields a new DevicePageArticles and then
            // a new AccessoryArticles object.
            ArticleActions = GetArticleActions(serviceWrapper);
        }

        // This name has to match the name of the root CSV file for example IwlanConfigurator.File-Suffix.xls
        protected override string RootNodeName => nameof(IwlanConfigurators.IwlanConfigurator);

        // Assign Pages to ArticleTemplates
        protected override void CreatePages(IGraph model, UserSelectionConfiguratorComposition root)
        {
            // The calls run in this order, so the device page is created first and the overview
            // page last.
            CreateDevicePage(model, root);
            CreateAccessoryPage(model, root);
            CreateOverviewPage(model, root);
        }

        // Add ArticleActions and names
        private static IEnumerable<IArticleAction> GetArticleActions(ServiceWrapper serviceWrapper)
        {
            // Page 1 Devices
            yield return new DevicePageArticles(serviceWrapper);
            // Page2 Accessories
            yield return new AccessoryArticles(serviceWrapper);
        }

        // Add TriggeredActions
        private IEnumerable<ITriggeredAction> GetTriggeredActions(ServiceWrapper serviceWrapper)
        {
            // The yield order is the order in which anyone enumerating TriggeredActions receives
            // the actions: general actions first, then the device-page antenna actions, then the
            // accessory-page actions.
            yield return new InitializeDefaultValues(serviceWrapper, ModelInitializer);
            // The ISO code of the new country is set before the device is checked against its licences.
            yield return new InternalCountryIso(serviceWrapper, ModelInitializer);
            yield return new CountryChanged(serviceWrapper, ModelInitializer);
            // Unlike the others, this action also receives the root configurator value
            // IwlanConfigurators.IwlanConfigurator.
            yield return new SetInterfaceAndAntennaCount(serviceWrapper, ModelInitializer, IwlanConfigurators.IwlanConfigurator);
            yield return new AntennaEnable(serviceWrapper, ModelInitializer);
            yield return new KeyPlugWarning(serviceWrapper, ModelInitializer);
            yield return new AntennaConnectionCountWarning(serviceWrapper, ModelInitializer);
            //Page 1 devices
            yield return new InitializeAntennaSelectorValues(serviceWrapper, ModelInitializer);
            // Each of these visibility actions takes the same two arguments. Adding one means
            // adding a yield line at the position where it should be enumerated.
            yield return new CabinetBushingChanged(serviceWrapper, ModelInitializer);
            yield return new CableLengthBushingAntennaVisible(serviceWrapper, ModelInitializer);
            yield return new CableLengthClientAntennaVisible(serviceWrapper, ModelInitializer);
            yield return new CableLengthClientBushingVisible(serviceWrapper, ModelInitializer);
            yield return new CableLengthClientLpVisible(serviceWrapper, ModelInitializer);
            yield return new CableLengthSsdLpVisible(serviceWrapper, ModelInitializer);
            yield return new CableLengthLpAntennaVisible(serviceWrapper, ModelInitializer);
            //Page 2 accessories
            yield return new InitializeDeviceSelectorValues(serviceWrapper, ModelInitializer);
            yield return new InitializeAccessoryPage(serviceWrapper, ModelInitializer);
            yield return new DevicePlugOptionChanged(serviceWrapper, ModelInitializer);
            yield return new SfpDeviceOptionsChanged(serviceWrapper, ModelInitializer);
            yield return new MontageKitOptionChanged(serviceWrapper, ModelInitializer);
            yield return new ControllerRedundantOptionChanged(serviceWrapper, ModelInitializer);
        }
    }
}
