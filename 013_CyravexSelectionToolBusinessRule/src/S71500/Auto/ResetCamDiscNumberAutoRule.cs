using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;

namespace Cyravex.SelectionTool.Business.Rules.S71500.Auto
{
    /// <summary>
    /// Cam Disc Number must be set to 0 when devices are selected
    /// </summary>
    public class ResetCamDiscNumberAutoRule : BaseDeviceAutoRule
    {
        public ResetCamDiscNumberAutoRule()
        {
            RuleType = "Auto";
        }

        /// <summary>
        /// reset the cam disc number of the selected deviceGraph unless property SynchronizationFunctionality is "Absolute"
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // GetDevice can return null here and it is not checked, so the property read below
            // assumes every selected graph has a device root.
            var device = GetDevice(deviceGraph);
            // The "as string" cast makes a missing or non-string property compare unequal, so such
            // devices get their cam disc number reset too.
            if ((device.GetProperty(DeviceProperties.Keys.SynchronizationFunctionality) as string) == "SynchronizationFunctionality.Absolute")
            {
                return;
            }

            // Only this one property is written; ReplaceDeviceSubGraph then pushes the changed
            // device back into SolutionGraph.
            device.Properties[DeviceProperties.Keys.CamDiscNumber] = 0;
            RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, SolutionGraph, FactLocator);
        }

        /// <summary>
        /// check Device 
        /// </summary>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // Does a S71500 exist? Only then execute the Rule.

            var foundS71500 = IterateDevices(d => DeviceTypes.Controller.S1500 == d.DeviceTypeId);

            // Marked done on every evaluation, even when no S7-1500 is present, so
            // AllAutoRulesCompletedRule is not blocked on configurations without one.
            MarkAsDone<ResetCamDiscNumberAutoRule>();

            return foundS71500;
        }
    }
}
