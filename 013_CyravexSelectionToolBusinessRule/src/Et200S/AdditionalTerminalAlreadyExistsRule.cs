using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.ET200S.Facts;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    /// <summary>
    /// Reports an error when a module that an additional terminal of an earlier module already
    /// covers carries an additional terminal of its own. The first such module is named.
    /// </summary>
    public class AdditionalTerminalAlreadyExistsRule : BaseDeviceRuleEt200S
    {
        public AdditionalTerminalAlreadyExistsRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device) return;

            // The groups come from FindLoadGroupsAutoRule; a group starts at the module that
            // carries the additional terminal.
            var groupsFact = FactLocator.Resolve<ILoadGroupsEt200SFact>(this).FirstOrDefault(fact => fact.Device == device);
            if (null == groupsFact) return;

            var module = groupsFact.LoadGroupsAdditionalTerminal
                .SelectMany(group => group.Modules.Where(m => m != group.ModuleWithSupply))
                .FirstOrDefault(m => ModuleHelper.GetAccessories(deviceGraph, m).Any(acc => ProductService.IsMemberOfArticleGroup(acc.Mlfb, "AdditionalTerminal")));
            if (null == module) return;

            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new object[] { new TextId(module.Mlfb, TextId.TextTypes.ProductText), deviceGraph.GetSlot(module) }
            });
        }

        public override bool When()
        {
            if (!base.When()) return false;

            return IterateDevices(d => d.DeviceTypeId == "ET200_S");
        }
    }
}
