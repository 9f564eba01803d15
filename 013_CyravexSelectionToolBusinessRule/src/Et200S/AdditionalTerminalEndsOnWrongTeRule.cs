using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.ET200S.Facts;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    /// <summary>
    /// Reports an error when an additional terminal does not end on the edge of a terminal
    /// element: the widths of the modules it covers do not add up to its width, because the next
    /// module would overlap its end. The module carrying the terminal is named.
    /// </summary>
    public class AdditionalTerminalEndsOnWrongTeRule : BaseDeviceRuleEt200S
    {
        public AdditionalTerminalEndsOnWrongTeRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device) return;

            var groupsFact = FactLocator.Resolve<ILoadGroupsEt200SFact>(this).FirstOrDefault(fact => fact.Device == device);
            if (null == groupsFact) return;

            foreach (var group in groupsFact.LoadGroupsAdditionalTerminal.Where(g => g.IsFull))
            {
                var additionalTerminal = ModuleHelper.GetAccessories(deviceGraph, group.ModuleWithSupply)
                    .FirstOrDefault(acc => ProductService.IsMemberOfArticleGroup(acc.Mlfb, "AdditionalTerminal"));
                if (null == additionalTerminal) continue;

                var terminalWidth = ProductService.GetArticlePropertyValue(additionalTerminal.Mlfb, "Width");
                var modulesWidth = group.Modules.Select(m => ProductService.GetArticlePropertyValue(m.Mlfb, "Width"))
                    .DefaultIfEmpty(ValueWithUnit.CreateNull(Unit.Meter)).Sum();
                if (terminalWidth.IsNull || modulesWidth == terminalWidth) continue;

                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { new TextId(group.ModuleWithSupply.Mlfb, TextId.TextTypes.ProductText), deviceGraph.GetSlot(group.ModuleWithSupply) }
                });
                // One violation per device, as for the other terminal rules.
                return;
            }
        }

        public override bool When()
        {
            if (!base.When()) return false;

            return IterateDevices(d => d.DeviceTypeId == "ET200_S");
        }
    }
}
