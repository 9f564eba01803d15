/*
 * Fills in the accessory page options of the configurator model when the "ImportConfigurator"
 * trigger fires. Execute runs a fixed sequence of setters. Each setter finds one option through
 * StructureHelper, works out its candidate values from the devices and articles in the local
 * solution graph, sets its Visible flag, and passes the values to
 * SetAvailableValuesAndSelectValue. Memory card lists come from the accessory articles of the
 * substituted CPU. The ET200_SP bus adapter list is the intersection over that station's interface
 * modules. Front plug and terminal module options use fixed constant lists. SetTopicVisibilities
 * runs last because it reads the Visible flags the setters have just written.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Program.TiaPortalOpenness.Core.TriggeredActions.AccessoryDisplayInspectors;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Core.TriggeredActions
{
    internal class AccessoryValues : TriggeredAction
    {
        /// <summary>
        /// Supplies the accessory page connections, each linking a device type and section name to
        /// its accessory options and their inspectors.
        /// </summary>
        private readonly ConnectionFactory _factory;

        public AccessoryValues(ServiceWrapper serviceWrapper, ConnectionFactory factory) : base(serviceWrapper)
        {
            _factory = factory;
        }

        public override IEnumerable<string> Triggers
        {
            get { yield return "ImportConfigurator"; }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Materialised once so the base unit step and SetTopicVisibilities walk the same
            // connection list instead of asking the factory twice.
            var accessoryPageConnections = _factory.GetConnections().ToList();
            SetAvailableValuesForS71500MemoryCardOption(model);
            SetAvailableValuesForS71500FrontPlugOption(model);
            SetAvailableValuesForS7300MemoryCardOption(model);
            SetAvailableValuesForS7300FrontPlugOption(model);
            SetAvailableValuesForS7400MemoryCardOption(model);
            SetAvailableValuesForS7400FrontPlugOption(model);
            SetAvailableValuesForEt200SpMemoryCardOption(model);
            SetAvailableValuesForEt200SpBusAdapterOption(model);
            // Runs after the ET200_SP memory card and bus adapter setters. When no ET200_SP device
            // exists, hiding the connection's options here overrides whatever Visible value those
            // setters chose; moving it earlier would let them switch options back on.
            SetAvailableValuesForEt200SpBaseUnitOption(model, accessoryPageConnections);
            SetAvailableValuesForEt200MpFrontPlugOption(model);
            SetAvailableValuesForEt200STerminalModuleOption(model);
            SetAvailableValuesForEt200IspPowerSupplyOption(model);
            SetAvailableValuesForEt200IspTerminalModuleOption(model);
            // Must stay last: it derives each section's flag from the option visibilities set by
            // every call above.
            SetTopicVisibilities(model, accessoryPageConnections);
        }

        private void SetAvailableValuesForEt200SpBaseUnitOption(IGraph model, IEnumerable<AccessoryPageConnection> connections)
        {
            var baseUnitOption = StructureHelper.GetBaseUnitOption(model);
            var anyDevices = GetDevices("ET200_SP").Any();
            // The base unit option holds a boolean: true exactly when at least one ET200_SP device
            // is in the local solution graph.
            baseUnitOption.Value = anyDevices;
            if (!anyDevices) SetAllEt200SpOptionsInvisible(model, connections);
        }

        private void SetAllEt200SpOptionsInvisible(IGraph model, IEnumerable<AccessoryPageConnection> connections)
        {
            // No ET200_SP connection means nothing to hide. SingleOrDefault throws if the factory
            // returns more than one connection with this device type.
            var connection = connections.SingleOrDefault(p => p.DeviceType == "ET200_SP");
            if (connection == null) return;
            foreach (var connector in connection.Accessories)
                connector.Inspector.GetOption(model, connector.AccessoryOptionName).Visible = false;
        }

        private IEnumerable<Article> GetArticles(string mlfb)
        {
            // The substitute is applied before the lookup. A null or empty result, such as
            // GetCpuMlfb finding no CPU, yields an empty sequence without calling the accessory
            // type reader, so the memory card option ends up hidden.
            mlfb = GetChangedMlfb(mlfb);
            var isSelected = !string.IsNullOrEmpty(mlfb);
            return isSelected
                ? ServiceWrapper.AccessoryTypeService.GetAccessoryTypeReader(mlfb).GetArticles().Select(article => new Article(article.Mlfb))
                : Enumerable.Empty<Article>();
        }

        /// <summary>
        /// Returns only the bus adapters that every given module supports. For example, if module A
        /// offers {X, Y} and module B offers {Y, Z}, the shared set is {Y}, which FilterBusAdapter
        /// then narrows further. A module with no BusAdapter group members makes the whole result
        /// empty. With no modules at all, FilterBusAdapter receives an empty set.
        /// </summary>
        private IEnumerable<string> GetBusAdapterArticles(IEnumerable<string> mlfbs)
        {
            var ids = new List<string>();
            foreach (var mlfb in mlfbs)
            {
                var articles = ServiceWrapper.AccessoryTypeService.GetAccessoryTypeReader(mlfb).GetArticles().Select(p => new Article(p.Mlfb));
                var members = Cyravex.Business.SelectionTool.Helper.SolutionProductHelper.GetArticlesByArticleGroup(ServiceWrapper.ProductService, articles, "BusAdapter")
                    .Select(p => p.Mlfb).ToList();
                if (!members.Any()) return Enumerable.Empty<string>();
                // The first module's adapters seed the set; each later module can only shrink it
                // by intersection.
                ids = !ids.Any() ? members.ToList() : ids.Intersect(members).ToList();
                // Once the shared set is empty no later module can widen it again.
                if (!ids.Any()) return Enumerable.Empty<string>();
            }

            var finalArticles = ids.Select(mlfb => new Article(mlfb));
            return ServiceWrapper.FilterBusAdapter(finalArticles).Select(item => item.Mlfb);
        }

        private string GetChangedMlfb(string mlfb)
        {
            // Uses the first substitute entry whose key equals the given mlfb; with no match the
            // mlfb is returned unchanged.
            var substituteMlfbs = ServiceWrapper.SelectedSubstituteMlfbs.Where(p => p.Key == mlfb).ToList();
            return substituteMlfbs.Any() ? substituteMlfbs.First().Value.SubstituteMlfb : mlfb;
        }

        private string GetCpuMlfb(IEnumerable<Article> articles)
        {
            // Yields null when no substituted CPU exists, which GetArticles treats as nothing
            // selected.
            return ServiceWrapper.GetSubsitutedCpus(articles).FirstOrDefault();
        }

        private IEnumerable<string> GetMemoryCardArticles(string mlfb)
        {
            var articles = GetArticles(mlfb);
            return ServiceWrapper.FilterMemoryCards(articles).Select(item => item.Mlfb);
        }

        private void SetAvailableValuesForEt200IspPowerSupplyOption(IGraph model)
        {
            var option = StructureHelper.GetEt200IspPowerSupplyOption(model);
            // Listed once because the device list is used both for gathering articles and for the
            // visibility check.
            var devices = GetDevices("ET200_ISP").ToList();
            var articles = devices.SelectMany(device => ServiceWrapper.LocalSolutionGraph.GetArticles(device));
            var values = ServiceWrapper.FilterPowerSupply(articles).Select(p => p.Mlfb);
            // Shown only when power supply articles were found and at least one ET200_ISP device
            // exists.
            option.Visible = values.Any() && devices.Any();
            SetAvailableValuesAndSelectValue(option, values);
        }

        private void SetAvailableValuesForEt200IspTerminalModuleOption(IGraph model)
        {
            var option = StructureHelper.GetEt200IspTerminalModuleOption(model);
            var devices = GetDevices("ET200_ISP");
            var values = new List<string>
            {
                Constants.Import.AccessoryPage.Et200IspTerminalModuleOption.ScrewContact,
                Constants.Import.AccessoryPage.Et200IspTerminalModuleOption.SpringContact
            };
            // The fixed values are passed even when the option is hidden, so the list is always
            // populated.
            option.Visible = devices.Any();
            SetAvailableValuesAndSelectValue(option, values);
        }

        private void SetAvailableValuesForEt200MpFrontPlugOption(IGraph model)
        {
            var option = StructureHelper.GetEt200MpFrontPlugOption(model);
            var devices = GetDevices("ET200_MP");
            var values = new List<string>
            {
                Constants.Import.AccessoryPage.Et200MpFrontPlugOption.ScrewContact,
                Constants.Import.AccessoryPage.Et200MpFrontPlugOption.PushIn
            };
            option.Visible = devices.Any();
            SetAvailableValuesAndSelectValue(option, values);
        }

        private IEnumerable<Device> GetDevices(string deviceTypeId)
        {
            // Matches the device type id exactly and stays deferred, so each enumeration queries
            // the local solution graph again.
            return ServiceWrapper.LocalSolutionGraph.GetDevices().Where(p => p.DeviceTypeId == deviceTypeId);
        }

        private void SetAvailableValuesForEt200SpBusAdapterOption(IGraph model)
        {
            var option = StructureHelper.GetEt200SpBusAdapterOption(model);
            var devices = GetDevices("ET200_SP").ToList();
            var articles = devices.SelectMany(device => ServiceWrapper.LocalSolutionGraph.GetArticles(device));
            // FilterIms picks the interface module articles from all ET200_SP devices; their mlfbs
            // drive the bus adapter intersection.
            var mlfbs = ServiceWrapper.FilterIms(articles).Select(p => p.Mlfb);
            var adapters = GetBusAdapterArticles(mlfbs).ToList();
            // An empty intersection hides the option even when ET200_SP devices are present.
            var visible = adapters.Any() && devices.Any();
            option.Visible = visible;
            SetAvailableValuesAndSelectValue(option, adapters);
        }

        private void SetAvailableValuesForEt200SpMemoryCardOption(IGraph model)
        {
            var option = StructureHelper.GetEt200SpMemoryCardOption(model);
            // Articles from all ET200_SP devices; GetCpuMlfb picks the first substituted CPU among
            // them.
            var articles = ServiceWrapper.GetAllArticlesExistingInDevices(ServiceWrapper.LocalSolutionGraph, "ET200_SP").ToList();
            var cpuMlfb = GetCpuMlfb(articles);
            var memoryCardArticles = GetMemoryCardArticles(cpuMlfb).ToList();
            // Visibility depends only on whether memory cards were found, not on a device count. A
            // station without a CPU gets a null mlfb and therefore stays hidden.
            option.Visible = memoryCardArticles.Any();
            SetAvailableValuesAndSelectValue(option, memoryCardArticles);
        }

        private void SetAvailableValuesForEt200STerminalModuleOption(IGraph model)
        {
            var option = StructureHelper.GetEt200STerminalModuleOption(model);
            var devices = GetDevices("ET200_S");
            var values = new List<string>
            {
                Constants.Import.AccessoryPage.Et200STerminalModuleOption.ScrewContact,
                Constants.Import.AccessoryPage.Et200STerminalModuleOption.SpringContact,
                Constants.Import.AccessoryPage.Et200STerminalModuleOption.FastConnect
            };
            option.Visible = devices.Any();
            SetAvailableValuesAndSelectValue(option, values);
        }

        private void SetAvailableValuesForS71500FrontPlugOption(IGraph model)
        {
            var option = StructureHelper.GetS71500FrontPlugOption(model);
            var devices = GetDevices("S7_1500");
            var values = new List<string>
            {
                Constants.Import.AccessoryPage.S71500FrontPlugOption.ScrewContact,
                Constants.Import.AccessoryPage.S71500FrontPlugOption.PushIn
            };
            option.Visible = devices.Any();
            SetAvailableValuesAndSelectValue(option, values);
        }

        private void SetAvailableValuesForS71500MemoryCardOption(IGraph model)
        {
            var option = StructureHelper.GetS71500MemoryCardOption(model);
            // Same flow as the ET200_SP memory card setter, but for S7_1500 devices.
            var articles = ServiceWrapper.GetAllArticlesExistingInDevices(ServiceWrapper.LocalSolutionGraph, "S7_1500").ToList();
            var cpuMlfb = GetCpuMlfb(articles);
            var memoryCardArticles = GetMemoryCardArticles(cpuMlfb).ToList();
            option.Visible = memoryCardArticles.Any();
            SetAvailableValuesAndSelectValue(option, memoryCardArticles);
        }

        private void SetAvailableValuesForS7300FrontPlugOption(IGraph model)
        {
            var option = StructureHelper.GetS7300FrontPlugOption(model);
            var devices = GetDevices("S7_300");
            var values = new List<string>
            {
                Constants.Import.AccessoryPage.S7300FrontPlugOption.ScrewContact,
                Constants.Import.AccessoryPage.S7300FrontPlugOption.SpringContact
            };
            option.Visible = devices.Any();
            SetAvailableValuesAndSelectValue(option, values);
        }

        private void SetAvailableValuesForS7300MemoryCardOption(IGraph model)
        {
            var option = StructureHelper.GetS7300MemoryCardOption(model);
            // Same CPU-to-memory-card flow, restricted to S7_300 devices.
            var articles = ServiceWrapper.GetAllArticlesExistingInDevices(ServiceWrapper.LocalSolutionGraph, "S7_300").ToList();
            var cpuMlfb = GetCpuMlfb(articles);
            var memoryCardArticles = GetMemoryCardArticles(cpuMlfb).ToList();
            option.Visible = memoryCardArticles.Any();
            SetAvailableValuesAndSelectValue(option, memoryCardArticles);
        }

        private void SetAvailableValuesForS7400FrontPlugOption(IGraph model)
        {
            var option = StructureHelper.GetS7400FrontPlugOption(model);
            var devices = GetDevices("S7_400");
            // The values are handed over in list order: spring, crimp, then screw contact.
            var values = new List<string>
            {
                Constants.Import.AccessoryPage.S7400FrontPlugOption.SpringContact,
                Constants.Import.AccessoryPage.S7400FrontPlugOption.CrimpContact,
                Constants.Import.AccessoryPage.S7400FrontPlugOption.ScrewContact
            };
            option.Visible = devices.Any();
            SetAvailableValuesAndSelectValue(option, values);
        }

        private void SetAvailableValuesForS7400MemoryCardOption(IGraph model)
        {
            var option = StructureHelper.GetS7400MemoryCardOption(model);
            // Same CPU-to-memory-card flow, restricted to S7_400 devices.
            var articles = ServiceWrapper.GetAllArticlesExistingInDevices(ServiceWrapper.LocalSolutionGraph, "S7_400").ToList();
            var cpuMlfb = GetCpuMlfb(articles);
            var memoryCardArticles = GetMemoryCardArticles(cpuMlfb).ToList();
            option.Visible = memoryCardArticles.Any();
            SetAvailableValuesAndSelectValue(option, memoryCardArticles);
        }

        /// <summary>
        /// Each connection's section flag becomes true when any of its accessory options, resolved
        /// through that accessory's own inspector, is currently visible. It becomes false
        /// otherwise, including when the connection has no accessories.
        /// </summary>
        private void SetTopicVisibilities(IGraph model, IEnumerable<AccessoryPageConnection> accessoryPageConnections)
        {
            foreach (var accessoryPageConnection in accessoryPageConnections)
            {
                var anyOptionVisible = accessoryPageConnection.Accessories.Any(p => p.Inspector.GetOption(model, p.AccessoryOptionName).Visible);
                // The section flag is looked up by the connection's SectionName, so connections
                // sharing a section name overwrite each other's result in turn.
                var optionBool = StructureHelper.GetOptionalBool(model, accessoryPageConnection.SectionName);
                optionBool.Value = anyOptionVisible;
            }
        }
    }
}
