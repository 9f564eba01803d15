/*
 * Builds the graph model of an identification configurator. CreateRootGraph creates a graph and
 * adds a root composition named by the derived factory, then lets the derived CreatePages add the
 * pages it wants by calling the protected page methods here. Each page is a composition whose
 * children are string, int, double and bool options and lists. All of them are created through
 * UserSelectionConfiguratorCompositionHelper with the one ModelInitializer built in the
 * constructor. Private wrappers fix the limits for each kind of value (counts, sizes and unbounded
 * values), while the article and triggered actions are left to the derived factory.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator;
using Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Common
{
    /// <summary>
    /// Base of the identification configurator factories: builds the model under the root node of
    /// the configurator, with the pages the derived factory creates, in the order it creates them.
    /// The pages of the code reader and RFID configurators are built here, so every factory gives a
    /// page the same options.
    /// </summary>
    internal abstract class CommonIdentConfiguratorFactory : IUserSelectionConfiguratorFactory
    {
        /// <summary>
        /// Counts of devices and modules; the triggered actions set them to 1 once an article is
        /// chosen.
        /// </summary>
        private const int MinCount = 1;
        /// <summary>
        /// Count options are created with the limits MinCount and MaxCount, that is 1 to 99.
        /// </summary>
        private const int MaxCount = 99;

        /// <summary>
        /// Limits of the code sizes on the system page, in millimetres; 1000 is the neutral size
        /// the smallest code point size is calculated from.
        /// </summary>
        private const double MinSize = 0;
        /// <summary>
        /// MinSize and MaxSize also bound TextSize, cast there to the ints 0 and 1000.
        /// </summary>
        private const double MaxSize = 1000;
        private const int SizeDecimalPlaces = 2;

        protected CommonIdentConfiguratorFactory(IProductService productService)
        {
            // One initializer, built on the product service, is passed to every option and list
            // the page methods add, so all of them share it.
            ModelInitializer = new CommonModelInitializer(productService);
        }

        public abstract IEnumerable<IArticleAction> ArticleActions { get; }

        public IModelInitializer ModelInitializer { get; }

        /// <summary>
        /// Name of the root node; the tree ids of all options begin with it.
        /// </summary>
        protected abstract string RootNodeName { get; }

        public abstract IEnumerable<ITriggeredAction> TriggeredActions { get; }

        public IGraph CreateRootGraph()
        {
            // Every call builds a fresh graph, so two calls never share options.
            var graph = new GraphFactory().CreateGraph();
            // The triggered actions react to changes of the options inside the pages.
            graph.RaiseAggregatesObjectChanged = true;
            // The root has to exist before CreatePages runs, since every page is added under it.
            var root = UserSelectionConfiguratorCompositionHelper.AddRoot(graph, RootNodeName);
            // Pages appear under the root in the order in which the derived CreatePages calls the
            // page methods.
            CreatePages(graph, root);
            return graph;
        }

        protected abstract void CreatePages(IGraph model, UserSelectionConfiguratorComposition root);

        /// <summary>
        /// Adds the accessory page under root; its row lists and single string choices are named in
        /// CodeReaderStructureNames.AccessoryPage, with FiltersLensCoverConflict among the strings.
        /// </summary>
        protected void CreateAccessoryPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            var page = UserSelectionConfiguratorCompositionHelper.AddComposition(model, CodeReaderStructureNames.AccessoryPage.Name, root);
            AddList(model, CodeReaderStructureNames.AccessoryPage.CableRows, page);
            AddList(model, CodeReaderStructureNames.AccessoryPage.PowerSupplyRows, page);
            AddList(model, CodeReaderStructureNames.AccessoryPage.MountingRows, page);
            AddList(model, CodeReaderStructureNames.AccessoryPage.WebInterfaceCableRows, page);
            AddString(model, CodeReaderStructureNames.AccessoryPage.LensCover, page);
            AddString(model, CodeReaderStructureNames.AccessoryPage.FiltersLensCoverConflict, page);
            AddString(model, CodeReaderStructureNames.AccessoryPage.LensCoverExtender, page);
            AddList(model, CodeReaderStructureNames.AccessoryPage.LensAccessoryRows, page);
            AddList(model, CodeReaderStructureNames.AccessoryPage.DiDoCableRows, page);
            // GeneralAccessoryRows is the last child; the children follow the order of these
            // calls.
            AddList(model, CodeReaderStructureNames.AccessoryPage.GeneralAccessoryRows, page);
        }

        /// <summary>
        /// Every cable group holds the same options and lists, named in
        /// <see cref="CommonStructureNames.CableGroup"/>.
        /// </summary>
        private void CreateCableGroup(IGraph model, string name, UserSelectionConfiguratorComposition page)
        {
            // The group is its own composition under the page, so the child names below repeat
            // under every group created.
            var cableGroup = UserSelectionConfiguratorCompositionHelper.AddComposition(model, name, page);
            // The bool goes through the helper directly, since there is no private wrapper for
            // bools.
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, CommonStructureNames.CableGroup.UsePreassembledCable, cableGroup, ModelInitializer);
            AddList(model, CommonStructureNames.CableGroup.OrderedPlugRows, cableGroup);
            AddList(model, CommonStructureNames.CableGroup.ForeignPlugRows, cableGroup);
            AddString(model, CommonStructureNames.CableGroup.UnassembledCables, cableGroup);
            AddList(model, CommonStructureNames.CableGroup.ForeignUnassembledCableRows, cableGroup);
            AddString(model, CommonStructureNames.CableGroup.PreassembledCables, cableGroup);
            AddString(model, CommonStructureNames.CableGroup.AdaptingCables, cableGroup);
            AddString(model, CommonStructureNames.CableGroup.ExtensionCables, cableGroup);
            AddList(model, CommonStructureNames.CableGroup.ForeignPreassembledCableRows, cableGroup);
            AddList(model, CommonStructureNames.CableGroup.OrderedCableAccessoryRows, cableGroup);
            AddList(model, CommonStructureNames.CableGroup.ForeignCableAccessoryRows, cableGroup);
            AddList(model, CommonStructureNames.CableGroup.ForeignExtensionCableRows, cableGroup);
            AddString(model, CommonStructureNames.CableGroup.CableChooserInformation, cableGroup);
            AddString(model, CommonStructureNames.CableGroup.NoCablesText, cableGroup);
            AddString(model, CommonStructureNames.CableGroup.NoCablesInformation, cableGroup);
        }

        protected void CreateCameraAndLensPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            // Adds the camera and lens page: chosen article strings, a reader count from 1 to 99,
            // special lens accessory rows and two sizes from 0 to 1000 with two decimal places.
            var page = UserSelectionConfiguratorCompositionHelper.AddComposition(model, CodeReaderStructureNames.CameraAndLensPage.Name, root);
            AddString(model, CodeReaderStructureNames.CameraAndLensPage.CodeReaderMlfb, page);
            AddCount(model, CodeReaderStructureNames.CameraAndLensPage.CodeReaderCount, page);
            AddString(model, CodeReaderStructureNames.CameraAndLensPage.LensMlfb, page);
            AddList(model, CodeReaderStructureNames.CameraAndLensPage.SpecialLensAccessoryRows, page);
            AddString(model, CodeReaderStructureNames.CameraAndLensPage.SelectedDataPoint, page);
            AddSize(model, CodeReaderStructureNames.CameraAndLensPage.PixelPerDot, page);
            AddSize(model, CodeReaderStructureNames.CameraAndLensPage.MinCodePointSize, page);
        }

        protected void CreateCommunicationPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            // Adds the communication page; besides its string choices and counts it holds four
            // cable groups, each built by CreateCableGroup with the same options.
            var page = UserSelectionConfiguratorCompositionHelper.AddComposition(model, CommonStructureNames.CommunicationPage.Name, root);
            AddString(model, CommonStructureNames.CommunicationPage.ConnectionType, page);
            AddString(model, CommonStructureNames.CommunicationPage.NonModuleConnection, page);
            AddString(model, CommonStructureNames.CommunicationPage.CommunicationModuleMlfb, page);
            AddString(model, CommonStructureNames.CommunicationPage.ConnectionBlockMlfb, page);
            // Both counts on this page use the 1 to 99 limits of AddCount.
            AddCount(model, CommonStructureNames.CommunicationPage.ConnectionBlockCount, page);
            AddString(model, CommonStructureNames.CommunicationPage.FrontConnectorMlfb, page);
            AddCount(model, CommonStructureNames.CommunicationPage.CommunicationModuleCount, page);
            AddList(model, CommonStructureNames.CommunicationPage.CommunicationModuleAccessoryRows, page);
            AddString(model, CommonStructureNames.CommunicationPage.InfoTexts, page);
            CreateCableGroup(model, CommonStructureNames.CommunicationPage.CommunicationCableGroup, page);
            CreateCableGroup(model, CommonStructureNames.CommunicationPage.PowerCableGroup, page);
            CreateCableGroup(model, CommonStructureNames.CommunicationPage.HybridCableGroup, page);
            CreateCableGroup(model, CommonStructureNames.CommunicationPage.NonModuleCableGroup, page);
            AddString(model, CommonStructureNames.CommunicationPage.IdentCommunicationDevice, page);
            AddString(model, CommonStructureNames.CommunicationPage.IoLinkPort, page);
            AddString(model, CommonStructureNames.CommunicationPage.ReaderCommunicationType, page);
        }

        protected void CreateConnectionPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            // The connection page holds only one cable group, with the same children as the groups
            // on the communication page.
            var page = UserSelectionConfiguratorCompositionHelper.AddComposition(model, CommonStructureNames.ConnectionPage.Name, root);
            CreateCableGroup(model, CommonStructureNames.ConnectionPage.ConnectionCableGroup, page);
        }

        protected void CreateLightsAndFilterPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            // Adds the lights and filters page; every choice on it is a string option.
            var page = UserSelectionConfiguratorCompositionHelper.AddComposition(model, CodeReaderStructureNames.LightsAndFiltersPage.Name, root);
            AddString(model, CodeReaderStructureNames.LightsAndFiltersPage.InternalLights, page);
            AddString(model, CodeReaderStructureNames.LightsAndFiltersPage.ExternalLights, page);
            AddString(model, CodeReaderStructureNames.LightsAndFiltersPage.ExternalLightsCables, page);
            AddString(model, CodeReaderStructureNames.LightsAndFiltersPage.ExternalLightsHolder, page);
            AddString(model, CodeReaderStructureNames.LightsAndFiltersPage.FilteLightsConflict, page);
            AddString(model, CodeReaderStructureNames.LightsAndFiltersPage.Filter, page);
        }

        /// <summary>
        /// The overview holds no options; it shows the articles of the configured device.
        /// </summary>
        protected void CreateOverviewPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            UserSelectionConfiguratorCompositionHelper.AddComposition(model, CommonStructureNames.OverviewPage.Name, root);
        }

        /// <summary>
        /// Read distance and memory get their upper limits from the catalogue when the properties
        /// page is initialised.
        /// </summary>
        protected void CreatePropertiesPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            // Adds the RFID properties page under root, with names taken from
            // RfidStructureNames.PropertiesPage.
            var page = UserSelectionConfiguratorCompositionHelper.AddComposition(model, RfidStructureNames.PropertiesPage.Name, root);
            // Both values are created with the limits 0 to int.MaxValue through AddValue.
            AddValue(model, RfidStructureNames.PropertiesPage.ReadDistance, page);
            AddValue(model, RfidStructureNames.PropertiesPage.TransponderMemory, page);
            AddString(model, RfidStructureNames.PropertiesPage.TransponderSize, page);
            AddString(model, RfidStructureNames.PropertiesPage.TransponderTemperature, page);
            // MultitagMode and ExplosionZone are plain bool options without limits.
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, RfidStructureNames.PropertiesPage.MultitagMode, page, ModelInitializer);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, RfidStructureNames.PropertiesPage.ExplosionZone, page, ModelInitializer);
            AddString(model, RfidStructureNames.PropertiesPage.System, page);
        }

        protected void CreateSystemPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            // Adds the code reader system page: a choice between stationary and mobile, the kinds
            // of code to identify as bools, and for each kind its size, quality string and
            // software rows.
            var page = UserSelectionConfiguratorCompositionHelper.AddComposition(model, CodeReaderStructureNames.SystemPage.Name, root);
            AddString(model, CodeReaderStructureNames.SystemPage.StationaryOrMobile, page);
            AddString(model, CodeReaderStructureNames.SystemPage.MobileCodeReaderMlfb, page);
            AddCount(model, CodeReaderStructureNames.SystemPage.MobileCodeReaderCount, page);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, CodeReaderStructureNames.SystemPage.IdentifyDmc, page, ModelInitializer);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, CodeReaderStructureNames.SystemPage.IdentifyBarcode, page, ModelInitializer);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, CodeReaderStructureNames.SystemPage.IdentifyText, page, ModelInitializer);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, CodeReaderStructureNames.SystemPage.IdentifyCode, page, ModelInitializer);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, CodeReaderStructureNames.SystemPage.IdentifyPattern, page, ModelInitializer);
            // AddSize creates a double limited to 0 through 1000 with two decimal places.
            AddSize(model, CodeReaderStructureNames.SystemPage.CodePointSizeDmc, page);
            AddString(model, CodeReaderStructureNames.SystemPage.CodeQualityDmc, page);
            AddSize(model, CodeReaderStructureNames.SystemPage.BarcodeLineSize, page);
            AddString(model, CodeReaderStructureNames.SystemPage.CodeQualityBarcode, page);
            // TextSize is an int, not a double: MinSize and MaxSize are cast to 0 and 1000, and no
            // decimal places are given.
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, CodeReaderStructureNames.SystemPage.TextSize, page, ModelInitializer, (int)MinSize, (int)MaxSize);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, CodeReaderStructureNames.SystemPage.SpecialText, page, ModelInitializer);
            AddString(model, CodeReaderStructureNames.SystemPage.CodeQualityText, page);
            AddList(model, CodeReaderStructureNames.SystemPage.SoftwareTextRows, page);
            AddSize(model, CodeReaderStructureNames.SystemPage.CodePointSizeVerification, page);
            AddString(model, CodeReaderStructureNames.SystemPage.CodeQualityVerification, page);
            AddList(model, CodeReaderStructureNames.SystemPage.SoftwareVerificationRows, page);
            AddSize(model, CodeReaderStructureNames.SystemPage.MinStructureSizePatternMatching, page);
            AddList(model, CodeReaderStructureNames.SystemPage.SoftwarePatternRows, page);
        }

        /// <summary>
        /// The read distances are taken from the chosen reader and transponder; the conflicts are
        /// texts shown when the choices do not fit together.
        /// </summary>
        protected void CreateTransponderAndReaderPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            // Adds the transponder and reader page; each article choice is a string, most with a
            // count of 1 to 99 beside it and an accessory list.
            var page = UserSelectionConfiguratorCompositionHelper.AddComposition(model, RfidStructureNames.TransponderAndReaderPage.Name, root);
            AddString(model, RfidStructureNames.TransponderAndReaderPage.TransponderMlfb, page);
            AddCount(model, RfidStructureNames.TransponderAndReaderPage.TransponderCount, page);
            AddList(model, RfidStructureNames.TransponderAndReaderPage.TransponderAccessoryRows, page);
            AddString(model, RfidStructureNames.TransponderAndReaderPage.ReaderMlfb, page);
            AddCount(model, RfidStructureNames.TransponderAndReaderPage.ReaderCount, page);
            AddList(model, RfidStructureNames.TransponderAndReaderPage.ReaderAccessoryRows, page);
            AddString(model, RfidStructureNames.TransponderAndReaderPage.AntennaMlfb, page);
            AddCount(model, RfidStructureNames.TransponderAndReaderPage.AntennaCount, page);
            AddString(model, RfidStructureNames.TransponderAndReaderPage.OptionalAntennaMlfb, page);
            AddList(model, RfidStructureNames.TransponderAndReaderPage.AntennaAccessoryRows, page);
            AddString(model, RfidStructureNames.TransponderAndReaderPage.AntennaCable, page);
            // The three read distances are ints from 0 to int.MaxValue, one of them in metres by
            // its name.
            AddValue(model, RfidStructureNames.TransponderAndReaderPage.MinReadDistanceMillimeter, page);
            AddValue(model, RfidStructureNames.TransponderAndReaderPage.MaxReadDistanceMillimeter, page);
            AddValue(model, RfidStructureNames.TransponderAndReaderPage.MaxReadDistanceMeter, page);
            AddString(model, RfidStructureNames.TransponderAndReaderPage.MinReadDistanceConflict, page);
            AddString(model, RfidStructureNames.TransponderAndReaderPage.HandheldReaderMlfb, page);
            AddCount(model, RfidStructureNames.TransponderAndReaderPage.HandheldReaderCount, page);
            AddString(model, RfidStructureNames.TransponderAndReaderPage.HandheldAntennaMlfb, page);
            // A single cable choice, though its name ends in Rows.
            AddString(model, RfidStructureNames.TransponderAndReaderPage.HandheldAntennaCableRows, page);
            AddList(model, RfidStructureNames.TransponderAndReaderPage.HandheldReaderAccessoryRows, page);
            AddList(model, RfidStructureNames.TransponderAndReaderPage.HandheldReaderSparePartsRows, page);
            AddString(model, RfidStructureNames.TransponderAndReaderPage.HandheldReaderTransponderConflict, page);
            AddString(model, RfidStructureNames.TransponderAndReaderPage.IdentTransponderDevice, page);
        }

        /// <summary>
        /// Count options get the limits 1 and 99, so a count of 0 or 100 lies outside them.
        /// </summary>
        private void AddCount(IGraph model, string name, UserSelectionConfiguratorComposition page)
        {
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, name, page, ModelInitializer, MinCount, MaxCount);
        }

        /// <summary>
        /// Lists get no limits; only the name, the parent and the shared initializer are passed.
        /// </summary>
        private void AddList(IGraph model, string name, UserSelectionConfiguratorComposition parent)
        {
            UserSelectionConfiguratorCompositionHelper.AddList(model, name, parent, ModelInitializer);
        }

        /// <summary>
        /// Size options are doubles limited to 0 through 1000 with two decimal places.
        /// </summary>
        private void AddSize(IGraph model, string name, UserSelectionConfiguratorComposition page)
        {
            UserSelectionConfiguratorCompositionHelper.AddOptionDouble(model, name, page, ModelInitializer, MinSize, MaxSize, SizeDecimalPlaces);
        }

        /// <summary>
        /// String options are passed no limits.
        /// </summary>
        private void AddString(IGraph model, string name, UserSelectionConfiguratorComposition parent)
        {
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, name, parent, ModelInitializer);
        }

        /// <summary>
        /// A non-negative value without an upper limit of its own.
        /// </summary>
        private void AddValue(IGraph model, string name, UserSelectionConfiguratorComposition page)
        {
            // int.MaxValue, 2147483647, is the largest int the option's upper limit can take.
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, name, page, ModelInitializer, 0, int.MaxValue);
        }
    }
}
