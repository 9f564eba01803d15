/*
 * Registers the selection-tool rules with a rules engine in two groups. Load first adds the
 * general initial rules under a predicate that accepts any object. It then adds the IPC rules
 * under a predicate that accepts only a Device whose DeviceTypeId is one of the IPC device types.
 * Each rule is added to the engine on its own and again inside its group, which is created with
 * the normalized namespace of its first rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;
using Cyravex.SelectionTool.Business.Rules.Ipc;
using Cyravex.SelectionTool.Business.Rules.Ipc.Auto;
using AllAutoRulesCompletedRule = Cyravex.SelectionTool.Business.Rules.Ipc.Auto.AllAutoRulesCompletedRule;

namespace IpcPromotionTool.Base.IpcPromotionTool.Rules
{
    public class RulesLoader
    {
        private static void AddRulesAndGroup<T>(IRulesEngine rulesEngine, Func<T, bool> idPredicate, IEnumerable<IRule> rules)
        {
            // The typed predicate is wrapped in a NormalizedFunc so both overloads share one
            // registration path.
            var idFuncNormalize = new NormalizedFunc<T>(idPredicate);

            AddRulesAndGroup(rulesEngine, idFuncNormalize, rules);
        }

        private static void AddRulesAndGroup(IRulesEngine rulesEngine, NormalizedFunc idPredicate, IEnumerable<IRule> rules)
        {
            // Building the list once matters because IpcRules is an iterator. Enumerating it twice
            // would create new rule objects, so the engine and the group would hold different
            // instances.
            var rulesList = rules.ToList();

            foreach (var rule in rulesList)
            {
                rulesEngine.AddRule(rule);
            }

            // An empty rule list leaves the group namespace as an empty string.
            var ruleNamespace = string.Empty;
            var firstRule = rulesList.FirstOrDefault();
            if (firstRule != null)
            {
                ruleNamespace = RuleHelper.NormalizeRuleNamespace(firstRule.GetType().Namespace);
            }

            var rulesGroup = new RulesGroup(ruleNamespace, idPredicate, rulesList);

            rulesEngine.AddGroup(rulesGroup);
        }

        private static IEnumerable<IRule> InitialGeneralRules()
        {
            yield return new CreateDeviceGraphRule();
        }

        private static IEnumerable<IRule> IpcRules()
        {
            // This rule comes first, so its namespace supplies the group's namespace; the using
            // alias pins it to the Ipc.Auto namespace.
            yield return new AllAutoRulesCompletedRule();
            yield return new ArticleMlfbChangedAutoRule();
            yield return new SetRackInfosAutoRule();
            yield return new SetOrderPropertyAutoRule();
            yield return new IpcHasAlreadySoftwareControllerRule();
            yield return new ExtensionUnitsCountExceededRule();
            yield return new ColorSelectableInfoRule();
            yield return new TwoEmergencyStopSwitchProExtensionUnitRule();
            yield return new IpcNotConfiguredRule();
            yield return new InvalidMlfbRule();
            yield return new SoftwarePackagesSelectedRule();
            yield return new MaxControlsCountExceededRule();
            yield return new ModulesInConnectedSlotsRule();
            yield return new ControlElementsNotForIpcConfigurationRule();
            yield return new IpcNeedControlElementsRule();
            yield return new ControlElementsOnRfidSlotsRule();
        }

        public static void Load(IRulesEngine rulesEngine)
        {
            AddRulesAndGroup(rulesEngine, (object o) => true, InitialGeneralRules().ToList());

            // GetAll is called each time the predicate runs, and a Device passes when its
            // DeviceTypeId equals any listed IPC type.
            AddRulesAndGroup<Device>(rulesEngine, (Device d) => DeviceTypes.Ipc.GetAll().Any((string ipc) => ipc == d.DeviceTypeId), IpcRules());
        }
    }
}
