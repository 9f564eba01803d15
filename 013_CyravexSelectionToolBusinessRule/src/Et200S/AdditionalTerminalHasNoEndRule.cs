using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.ET200S.Facts;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    /// <summary>
    /// Reports an error when the modules after an additional terminal do not fill its width, so
    /// the terminal has no module to end on. The module carrying the terminal is named.
    /// </summary>
    public class AdditionalTerminalHasNoEndRule : BaseDeviceRuleEt200S
    {
        public AdditionalTerminalHasNoEndRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device) return;

            var groupsFact = FactLocator.Resolve<ILoadGroupsEt200SFact>(this).FirstOrDefault(fact => fact.Device == device);
            if (null == groupsFact) return;

            // A group is closed (IsFull) once its modules reach or pass the terminal's width.
            var group = groupsFact.LoadGroupsAdditionalTerminal.FirstOrDefault(g => !g.IsFull);
            if (null == group) return;

            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new object[] { new TextId(group.ModuleWithSupply.Mlfb, TextId.TextTypes.ProductText), deviceGraph.GetSlot(group.ModuleWithSupply) }
            });
        }

        public override bool When()
        {
            if (!base.When()) return false;

            return IterateDevices(d => d.DeviceTypeId == "ET200_S");
        }
    }
}
