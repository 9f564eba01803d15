/*
 * Reports an ET200_S device when, in a load group with additional terminal modules, the terminal
 * module on the last module of the group is higher than the one on the first. The groups come from
 * the LoadGroupsAdditionalTerminal list of the device's ILoadGroupsEt200SFact. First and last are
 * taken by slot position in the rack. The terminal module at each end is the first accessory in
 * the "Terminalmodule" group, and the "Height" properties of the two are compared. The first group
 * that fails adds a violation holding both heights, retracts the device and its graph, and ends
 * the check.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific;
using Cyravex.Business.Rules;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.ET200S.Facts;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    /// <summary>
    ///     Beschreibung: ERROR: In einer Lastgruppe mit nachgerüsteten Terminalmodulen ist das Terminalmodul des letzten
    ///     Moduls höher als das des ersten Moduls.
    ///     Status: OK
    /// </summary>
    public class TerminalmoduleToHighForAdditionRule : BaseDeviceRuleEt200S
    {
        public TerminalmoduleToHighForAdditionRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device) return;

            var groupsFact = FactLocator
                .Resolve<ILoadGroupsEt200SFact>(this)
                .FirstOrDefault(fact => fact.Device == device);
            if (groupsFact == null) return;

            if (!groupsFact.LoadGroupsAdditionalTerminal.Any()) return;

            foreach (LoadGroupModule group in groupsFact.LoadGroupsAdditionalTerminal)
            {
                var modules = group.Modules.OrderBy(mod => ArticleHelper.GetSlot(deviceGraph, mod).SlotPositionInRack);

                Module firstModule = modules.First();
                Module lastModule = modules.Last();

                var firstTerminalmodule = ModuleHelper.GetAccessories(deviceGraph, firstModule).FirstOrDefault(acc => ProductService.IsMemberOfArticleGroup(acc.Mlfb, "Terminalmodule"));
                var lastTerminalmodule = ModuleHelper.GetAccessories(deviceGraph, lastModule).FirstOrDefault(acc => ProductService.IsMemberOfArticleGroup(acc.Mlfb, "Terminalmodule"));

                // If either end has no terminal module, the group cannot be compared, so it is
                // skipped and not reported.
                if (null == firstTerminalmodule || null == lastTerminalmodule) continue;

                var firstHeight = ProductService.GetArticlePropertyValue(firstTerminalmodule.Mlfb, "Height");
                var lastHeight = ProductService.GetArticlePropertyValue(lastTerminalmodule.Mlfb, "Height");

                // Example: a first height of 100 and a last height of 132 is reported; equal
                // heights, or a lower last module, pass.
                if (firstHeight < lastHeight)
                {
                    ConstraintViolations.Add(new RuleConstraintViolation()
                    {
                        Object = device,
                        Rule = this,
                        InvolvedObjects = new object[] { lastHeight, firstHeight }
                    });

                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                    return;
                }
            }
        }

        public override bool When()
        {
            if (!base.When()) return false;

            return IterateDevices(d => d.DeviceTypeId == "ET200_S");
        }
    }
}
