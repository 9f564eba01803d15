/*
 * Reports an error when a single rack of a PanelIpc477DPro or IndustrialFlatPanelWide device holds
 * more than eight control elements that are not emergency stop switches. OnDeviceSelected stores
 * every device graph, and Then counts per rack and reports the count it found. One device can
 * therefore receive a violation for each overfull rack.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.Ipc
{
    public class MaxControlsCountExceededRule : PureBaseDeviceRule
    {
        public MaxControlsCountExceededRule()
        {
            RuleType = Cyravex.Business.Rules.RuleTypes.Error;
        }

        /// <summary>
        /// Upper bound per rack; reaching it exactly is allowed.
        /// </summary>
        private const int MaxControlElementsCount = 8;

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
        {
            var deviceGraphs = GetWhenResultObjects<ISolutionGraph>();

            foreach (var deviceGraph in deviceGraphs)
            {
                var device = GetDevice(deviceGraph);
                // Racks in the Profinet article group are not counted at all.
                var racks = DeviceHelper.GetRacks(deviceGraph, device).Where(rack => !ProductService.IsMemberOfArticleGroup(rack.Mlfb, "Profinet"));

                foreach (var rack in racks)
                {
                    var controlElements = RackHelper.GetPluggedModules(deviceGraph, rack).Where(article => ProductService.IsMemberOfArticleGroup(article.Mlfb, "ControlElement")).ToList();
                    var emergencyElements =
                        controlElements.Where(element => ProductService.IsMemberOfArticleGroup(element.Mlfb, "EmergencyStopSwitch")).ToList();

                    // Emergency stop switches do not count: 12 control elements including 3
                    // switches give 9, which exceeds 8, while 10 with 2 switches give 8 and pass.
                    // Except also drops duplicate entries.
                    var controlElementsToProof = controlElements.Except(emergencyElements).ToList();
                    // This count is also the value shown in the violation.
                    var numberToShow = controlElementsToProof.Count;


                    if (numberToShow > MaxControlElementsCount)
                    {
                        ConstraintViolations.Add(new RuleConstraintViolation
                        {
                            Object = device,
                            Rule = this,
                            InvolvedObjects = new object[] { numberToShow }
                        });
                    }
                }
            }
        }

        public override bool When()
        {
            if (!base.When()) return false;
            return
                IterateDevices(
                    device =>
                        DeviceTypes.Ipc.PanelIpc477DPro == device.DeviceTypeId || DeviceTypes.Ipc.IndustrialFlatPanelWide == device.DeviceTypeId);
        }
    }
}
