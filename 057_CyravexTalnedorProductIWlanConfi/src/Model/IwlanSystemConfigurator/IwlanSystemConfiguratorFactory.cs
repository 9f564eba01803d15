/*
 * Builds the IWLAN system configurator on top of IwlanConfiguratorFactoryBase. It supplies a root
 * node name, the pages to create, and the triggered and article actions. The constructor runs the
 * base constructor first, then assigns the two action sequences. Both sequences come from iterator
 * methods, so no action objects exist until something enumerates them. Every triggered action is
 * built with the same service wrapper and the ModelInitializer exposed by the base class. No
 * article actions are supplied, and three pages are always created, in a set order.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.AccessPointSelector;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.AntennaSelector;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.ClientSelector;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.AccessPointSelector;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.AntennaSelector;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.ClientSelector;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.SystemConfiguratorPage;
using IwlanConfiguratorTriggeredActions = Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator
{
    internal class IwlanSystemConfiguratorFactory : IwlanConfiguratorFactoryBase
    {
        /// <summary>
        /// The base constructor runs before these assignments, so nothing the base constructor does
        /// can see the sequences assigned here. Assigning them builds no action objects yet,
        /// because both are lazy iterator results.
        /// </summary>
        public IwlanSystemConfiguratorFactory(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
            TriggeredActions = GetTriggeredActions(serviceWrapper);
            ArticleActions   = GetArticleActions();
        }

        /// <summary>
        /// Returned as a constant literal, so every instance hands the base class the same root
        /// node name.
        /// </summary>
        protected override string RootNodeName
        {
            get { return "IwlanSystemConfigurator"; }
        }

        /// <summary>
        /// Creates the three pages on root in a fixed order: the system configurator page, then the
        /// device configurator page, then the result page. All three calls receive the same model
        /// graph and root composition.
        /// </summary>
        protected override void CreatePages(IGraph model, UserSelectionConfiguratorComposition root)
        {
            CreateSystemConfiguratorPage(model, root);
            CreateDeviceConfiguratorPage(model, root);
            CreateResultPage(model, root);
        }

        /// <summary>
        /// This iterator ends at once, so enumerating ArticleActions yields zero items for this
        /// configurator.
        /// </summary>
        private static IEnumerable<IArticleAction> GetArticleActions()
        {
            yield break;
        }

        /// <summary>
        /// Because this is an iterator, none of the constructors below runs until the sequence is
        /// enumerated. Each new enumeration runs the body again and creates a fresh set of action
        /// objects. ModelInitializer is read at that time, not when the factory is constructed.
        /// Items come out in exactly the order written here.
        /// </summary>
        private IEnumerable<ITriggeredAction> GetTriggeredActions(ServiceWrapper serviceWrapper)
        {
            // InitializeDefaultValues is yielded first, so any consumer that walks the sequence in
            // order meets it before every other action.
            yield return new InitializeDefaultValues(serviceWrapper, ModelInitializer);
            yield return new SetInternalCountAp(serviceWrapper, ModelInitializer);
            yield return new InternalCountryIso(serviceWrapper, ModelInitializer);
            yield return new SetDefaultCountValue(serviceWrapper, ModelInitializer);
            yield return new SetInternalRcoaxText(serviceWrapper, ModelInitializer);
            yield return new NeedsRealTimeChanged(serviceWrapper, ModelInitializer);
            yield return new NeedRealTimeVisible(serviceWrapper, ModelInitializer);
            yield return new NeedRcoaxVisible(serviceWrapper, ModelInitializer);
            yield return new NeedIpcfMcVisible(serviceWrapper, ModelInitializer);
            yield return new DeviceConfigurationPageVisible(serviceWrapper, ModelInitializer);
            // A run of access point selector actions starts here with its own value initializer.
            // The access point, controller and rCoax visibility and value-setting actions follow
            // it.
            yield return new InitializeAccessPointSelectorValues(serviceWrapper, ModelInitializer);
            yield return new RCoaxFrequencyVisible(serviceWrapper, ModelInitializer);
            yield return new NoRCoaxCountApVisible(serviceWrapper, ModelInitializer);
            yield return new RCoaxLengthVisible(serviceWrapper, ModelInitializer);
            yield return new RCoaxSplitterCableLengthVisible(serviceWrapper, ModelInitializer);
            yield return new NeedCentralManagementForApVisible(serviceWrapper, ModelInitializer);
            yield return new CentralManagementShouldBeRedundantVisible(serviceWrapper, ModelInitializer);
            yield return new PlacementVisible(serviceWrapper, ModelInitializer);
            yield return new NeedEecVisible(serviceWrapper, ModelInitializer);
            yield return new NeedConformalCoating(serviceWrapper, ModelInitializer);
            yield return new CableTypeVisible(serviceWrapper, ModelInitializer);
            yield return new InternalAntennaVisible(serviceWrapper, ModelInitializer);
            yield return new RedundancyVisible(serviceWrapper, ModelInitializer);
            yield return new PossibleAccessPointsVisible(serviceWrapper, ModelInitializer);
            yield return new SetPossibleAccessPoints(serviceWrapper, ModelInitializer);
            yield return new SetAccessPointValue(serviceWrapper, ModelInitializer);
            yield return new SetControllerValue(serviceWrapper, ModelInitializer);
            yield return new RCoaxCabinetBushingVisible(serviceWrapper, ModelInitializer);
            yield return new RCoaxIsPlacedOutsideVisible(serviceWrapper, ModelInitializer);
            yield return new RCoaxApBushingCableLengthVisible(serviceWrapper, ModelInitializer);
            yield return new RCoaxApLpCableLengthVisible(serviceWrapper, ModelInitializer);
            yield return new RCoaxSsdLpCableLengthVisible(serviceWrapper, ModelInitializer);
            yield return new RCoaxBushingAntennaCableLengthVisible(serviceWrapper, ModelInitializer);
            yield return new RCoaxLpAntennaCableLengthVisible(serviceWrapper, ModelInitializer);
            yield return new RCoaxApAntennaCableLengthVisible(serviceWrapper, ModelInitializer);
            yield return new RCoaxPowerSplitterInformationVisible(serviceWrapper, ModelInitializer);
            yield return new RCoaxCountApTextVisible(serviceWrapper, ModelInitializer);
            // The client selector actions begin with their initializer, ahead of the client
            // visibility and possible-clients actions.
            yield return new InitializeClientSelectorValues(serviceWrapper, ModelInitializer);
            yield return new ClientPlacementVisible(serviceWrapper, ModelInitializer);
            yield return new CableTypeOptionVisibility(serviceWrapper, ModelInitializer);
            yield return new UseInternalAntennaVisibility(serviceWrapper, ModelInitializer);
            yield return new ClientDeviceOptionVisible(serviceWrapper, ModelInitializer);
            yield return new SetPossibleClients(serviceWrapper, ModelInitializer);
            // This is the only action taken through the IwlanConfiguratorTriggeredActions alias.
            // It is also the only one given a third argument, the
            // IwlanConfigurators.IwlanSystemConfigurator value, which names this configurator to
            // the shared action.
            yield return new IwlanConfiguratorTriggeredActions.SetInterfaceAndAntennaCount(serviceWrapper, ModelInitializer, IwlanConfigurators.IwlanSystemConfigurator);
            // The antenna selector actions start with their initializer, and the montage, antenna
            // count, cable length and antenna info actions follow.
            yield return new InitializeAntennaSelectorValues(serviceWrapper, ModelInitializer);
            yield return new MontageTypeVisible(serviceWrapper, ModelInitializer);
            yield return new CharacteristicVisble(serviceWrapper, ModelInitializer);
            yield return new MontagePlacementVisible(serviceWrapper, ModelInitializer);
            yield return new AntennaOptionVisible(serviceWrapper, ModelInitializer);
            yield return new SetAntennaMaxCount(serviceWrapper, ModelInitializer);
            yield return new SetPossibleAntennas(serviceWrapper, ModelInitializer);
            yield return new AntennaCountVisible(serviceWrapper, ModelInitializer);
            yield return new CabinetBushingVisible(serviceWrapper, ModelInitializer);
            yield return new IsPlacedOutsideVisible(serviceWrapper, ModelInitializer);
            yield return new CableLengthClientBushingVisible(serviceWrapper, ModelInitializer);
            yield return new CableLengthClientLpVisible(serviceWrapper, ModelInitializer);
            yield return new CableLengthSsdLpVisible(serviceWrapper, ModelInitializer);
            yield return new CableLengthBushingAntennaVisible(serviceWrapper, ModelInitializer);
            yield return new CableLengthLpAntennaVisible(serviceWrapper, ModelInitializer);
            yield return new CableLengthClientAntennaVisible(serviceWrapper, ModelInitializer);
            yield return new SetCableAntenna(serviceWrapper, ModelInitializer);
            yield return new ChangeCableLengths(serviceWrapper, ModelInitializer);
            yield return new SetAntennaInfoText(serviceWrapper, ModelInitializer);
            yield return new RCoaxMontageVisible(serviceWrapper, ModelInitializer);
            // The sequence closes with the device plug, SFP and montage kit option-change actions,
            // then the real-time selector and info text visibility. SetErrorOption is the last
            // item yielded.
            yield return new DevicePlugOptionChanged(serviceWrapper, ModelInitializer);
            yield return new SfpDeviceOptionsChanged(serviceWrapper, ModelInitializer);
            yield return new MontageKitOptionChanged(serviceWrapper, ModelInitializer);
            yield return new NeedRealTimeSelectorVisible(serviceWrapper, ModelInitializer);
            yield return new SetInfoTextVisibility(serviceWrapper, ModelInitializer);
            yield return new SetErrorOption(serviceWrapper, ModelInitializer);
        }
    }
}
