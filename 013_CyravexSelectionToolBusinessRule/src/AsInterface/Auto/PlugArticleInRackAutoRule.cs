/*
 * Plugs one module into an AS-Interface device's rack while that rack is still empty. When needs
 * NotExistsRackAutoRule's passed fact before it filters devices by DeviceTypeId "AsInterface".
 * OnDeviceSelected does the plugging on the global solution graph for each device graph. Then
 * inserts this rule's passed fact, which SetNetworkInterfaceAutoRule waits on.
 */
namespace Cyravex.SelectionTool.Business.Rules.AsInterface.Auto
{
    #region Using Directives

    using Cyravex.Rule.Fact;
    using Cyravex.SelectionTool.Business.Rules.Base;
    using Cyravex.Business.SelectionTool.Model;
    using System.Linq;

    #endregion

    public class PlugArticleInRackAutoRule : BaseDeviceAutoRule
    {
        public PlugArticleInRackAutoRule()
            : base()
        {
            this.RuleType = RuleTypes.Auto;
        }

        #region Methods

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            base.OnDeviceSelected(deviceGraph);

            ISolutionGraph solutionGraph = this.FactLocator.ResolveGlobal<ISolutionGraph>();

            var device = this.GetDevice(deviceGraph);

            if(device == null)
            {
                return;
            }

            var racks = deviceGraph.GetRacks(device, false);

            if(racks.Any() == false)
            {
                return;
            }

            var rack = racks.FirstOrDefault();

            // A rack that already holds any module counts as configured. So at most one module is
            // plugged per device, and only into an empty first rack.
            if(deviceGraph.GetPluggedModules(rack).Any() == true)
            {
                return;
            }

            var modulesNotPlugged = deviceGraph.GetModulesNotPlugged(device).ToList();

            if(modulesNotPlugged.Any() == false)
            {
                return;
            }

            var moduleToPlug = modulesNotPlugged.FirstOrDefault();

            var slots = deviceGraph.GetSlots(rack);

            if(slots.Any() == false)
            {
                return;
            }

            var firstSlot = slots.FirstOrDefault();

            // The module is unplugged first, then plugged into the first slot. Example: with
            // unplugged modules A and B and slots S1 and S2, only A is plugged, into S1, and B
            // stays unplugged.
            solutionGraph.UnPlug(moduleToPlug);
            solutionGraph.Plug(firstSlot, moduleToPlug);

            // The device subgraph is refreshed from the solution graph only when GetModule on the
            // first slot returns a module.
            if(deviceGraph.GetModule(firstSlot) != null)
            {
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, this.FactLocator);
            }
        }

        public override void Then()
        {
            base.Then();

            this.FactLocator.Insert(new RulePassedFact<PlugArticleInRackAutoRule>(), this);
        }

        public override bool When()
        {
            if(base.When() == false)
            {
                return false;
            }

            if(this.FactLocator.Resolve<IRulePassedFact<NotExistsRackAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            return this.IterateDevices((d) => "AsInterface" == d.DeviceTypeId);
        }

        #endregion
    }
}
