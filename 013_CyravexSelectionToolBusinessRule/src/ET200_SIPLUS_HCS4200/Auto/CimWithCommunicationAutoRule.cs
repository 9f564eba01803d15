/*
 * Adds a communication module to slot 0 of an HCS4200 device's first rack that has a module in
 * slot 1. It chooses between two article IDs by whether the plugged interface module has a
 * Profinet or Ethernet value. OnDeviceSelected records a triple of device graph, device and first
 * interface module. Then unpacks each triple, edits the global solution graph and calls
 * ReplaceDeviceSubGraph for that device. Then always ends by inserting the passed fact that
 * AllAutoRulesCompletedRule waits for, even when nothing was added.
 */
namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200.Auto
{
    using System.Linq;

    using Cyravex.Business.Model;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Helper;
    using Cyravex.SelectionTool.Business.Rules.Base;
    using Cyravex.Rule;
    using Cyravex.Rule.Fact;

    /// <summary>
    /// Fügt dem Gerät ein CIM-Communication-Modul hinzu, wenn es eines gibt und mindestens auf einem Steckplatz gesteckt ist.
    /// </summary>
    public class CimWithCommunicationAutoRule : PureBaseDeviceRule
    {
        #region Constructor

        public CimWithCommunicationAutoRule()
        {
            RuleType = "Auto";
        }

        #endregion

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            if (deviceGraph == null)
            {
                return;
            }

            var device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            // Only the first interface module found is passed on. A device with no plugged
            // interface module is not recorded, so Then never touches it.
            var interfaceModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", deviceGraph, ProductService);
            if (!interfaceModules.Any())
            {
                return;
            }

            // The element order (graph, device, module) and the length of 3 are exactly what Then
            // checks when it unpacks the array.
            WhenResults.Add(new RuleConstraint(
                new object[] { deviceGraph, device, interfaceModules.FirstOrDefault()}, this));
        }

        public override void Then()
        {
            base.Then();
            var whenResults = GetWhenResultObjects<object[]>();
            // Racks come from the device graph, but slots are looked up and the module is added in
            // this global graph. ReplaceDeviceSubGraph is then called with both graphs.
            var graph = FactLocator.ResolveGlobal<ISolutionGraph>();

            foreach (var whenResult in whenResults)
            {
                // Entries that are not a triple are skipped instead of failing the rule.
                if (whenResult.Length != 3)
                {
                    continue;
                }

                var deviceGraph = whenResult[0] as ISolutionGraph;
                var device = whenResult[1] as Device;
                if (deviceGraph == null || null == device)
                {
                    continue;
                }

                var selectedCimModule = whenResult[2] as Module;

                if (null == selectedCimModule)
                {
                    continue;
                }

                var racks = DeviceHelper.GetRacks(deviceGraph, device, false).ToList();
                // A device without racks is skipped.
                if (!racks.Any())
                {
                    continue;
                }

                // The chosen rack is the first one whose slot 1 already holds a module. Slot 0 of
                // that same rack is the target below.
                var firstRack = racks.FirstOrDefault(
                    rack => SlotHelper.GetModule(graph, RackHelper.GetSlot(graph, rack, 1)) != null);

                // A device whose racks have no module in slot 1 is skipped.
                if (null == firstRack)
                {
                    continue;
                }

                var firstSlot = RackHelper.GetSlot(graph, firstRack, 0);
                var mountedModule = SlotHelper.GetModule(graph, firstSlot);

                // If slot 0 is already occupied, the device is left as is, so running Then again
                // does not add a second communication module.
                if (null != mountedModule)
                {
                    continue;
                }

                // An RJ45-type interface module gets the first article ID; any other interface
                // module gets the second.
                var communicationModule = SolutionFactory.CreateModule(
                    IsCimRj45Type(selectedCimModule) ? "6BK1942-1AA00-0AA0_Communication" : "6BK1942-1BA00-0AA0_Communication");

                SlotHelper.AddArticle(graph, firstSlot, communicationModule);

                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, graph, FactLocator);
            }

            FactLocator.Insert(new RulePassedFact<CimWithCommunicationAutoRule>(), this);
        }

        /// <summary>
        /// A property counts as present when the service returns a non-null value whose IsNull is
        /// false, and either Profinet or Ethernet is enough. For example, Profinet null with a set
        /// Ethernet value gives true.
        /// </summary>
        private bool IsCimRj45Type(IArticle cimModule)
        {
            var profinet = ProductService.GetArticlePropertyValue(cimModule.Mlfb, "Profinet");
            var ethernet = ProductService.GetArticlePropertyValue(cimModule.Mlfb, "Ethernet");

            return (profinet != null && !profinet.IsNull)
                || (ethernet != null && !ethernet.IsNull);
        }

        public override bool When()
        {
            var whenReturn = base.When();

            if (whenReturn == false)
            {
                return false;
            }

            // Only devices whose DeviceTypeId equals "SIPLUS_HCS4200" exactly, case included, are
            // considered.
            return IterateDevices(d => "SIPLUS_HCS4200" == d.DeviceTypeId);
        }
    }
}
