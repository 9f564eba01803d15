/*
 * Adjusts base unit articles on the rack modules of ET200_SP devices whose ConfigurationControl
 * property is set, skipping Interfacemodule group members. The selected configuration options are
 * read once. With none selected, base unit quantities drop to 0. For a module connected to the
 * options, they go to 1. Otherwise the module's ConfigurationControlBaseUnit property decides.
 * Every path except WithBaseUnit removes the accessory this rule created. WithBaseUnit creates it
 * instead.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.GeneralInitial
{
    public class ConfigurationControlAutoRule : BaseRule
    {
        public ConfigurationControlAutoRule() => this.RuleType = "Auto";

        private void ChangeConfigurationControlBaseUnit(Module module, Device device)
        {
            // A missing or non-string property gives null. Null, or any value other than the two
            // cases, matches nothing, so the module is left unchanged.
            var baseUnitValue = module.Properties.GetKeyValue("ConfigurationControlBaseUnit") as string;
            switch (baseUnitValue)
            {
                case ("WithBaseUnit"):
                    CreateAccessory(this.SolutionGraph, device, module, "6ES7133-6CV15-1AM0");
                    TrySetProposedOrderQuantityWithBaseUnits(module);
                    break;
                case ("WithoutBaseUnit"):
                    TrySetProposedOrderQuantityWithoutBaseUnit(module);
                    RemoveAccessory(this.SolutionGraph, module, "6ES7133-6CV15-1AM0");
                    break;
            }
        }

        private void CreateAccessory(ISolutionGraph solutionGraph, Device device, Module module, string mlfb)
        {
            var modules = this.SolutionGraph.GetArticles<Article>(module, false);
            // Returns early when an accessory with this MLFB already carries the CreatedByAutoRule
            // mark, so repeated runs add only one.
            if (modules.Any(accessory => accessory.Mlfb == mlfb && (accessory.Properties.GetKeyValue("CreatedByAutoRule") as string) == bool.TrueString)) return;
            
            var newAccessory = solutionGraph.CreateAccessory(module, mlfb);
            // RemoveAccessory looks for this mark, so accessories with the same MLFB that lack it
            // are never removed by this rule.
            newAccessory.Properties.SetKeyValue("CreatedByAutoRule", bool.TrueString);
            newAccessory.Properties.SetKeyValue("OrderOnly", bool.TrueString);
            // The module takes the device's IsOrder value only when a new accessory is actually
            // created.
            module.IsOrder = device.IsOrder;
        }

        private static bool IsCreatedByAutoRule(Article article)
        {
            // The text is compared to bool.TrueString ("True"), so any other stored text counts as
            // not created by this rule.
            return (article.Properties.GetKeyValue("CreatedByAutoRule") as string) == bool.TrueString;
        }

        private static void RemoveAccessory(ISolutionGraph solutionGraph, Module module, string mlfb)
        {
            // The matches are copied with ToList so that removing them from the graph does not
            // change the sequence being enumerated.
            var accessories = solutionGraph
                .GetArticles<Article>(module, false)
                .Where(accessory => accessory.Mlfb == mlfb && IsCreatedByAutoRule(accessory))
                .ToList();
            foreach (var accessory in accessories)
                solutionGraph.Remove(accessory);
        }

        public override void Then()
        {
            base.Then();
            // MarkAsDone runs before the device check, so it happens even when no device
            // qualifies.
            MarkAsDone<ConfigurationControlAutoRule>();
            
            var devices = this.SolutionGraph.GetIdentifiables<Device>()
                .Where(device => device.DeviceTypeId == "ET200_SP")
                .Where(device => device.GetBooleanPropery("ConfigurationControl"))
                .ToList();
            if (!devices.Any())
                return;

            var selectedConfigurationOptions = this.SolutionGraph
                .GetConfigurationOptions()
                .Where(option => option.Selected)
                .ToList();

            foreach (var device in devices)
            foreach (var module in this.SolutionGraph.GetModulesPluggedInRacks(device).Where(module => !this.ProductService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule")).ToList())
            {
                // Example: with two selected options and IsConnected reporting true, the second
                // branch runs. The base units get quantity 1 and the accessory is removed.
                var connected = this.SolutionGraph.IsConnected(selectedConfigurationOptions, module);
                if (!selectedConfigurationOptions.Any())
                {
                    this.TrySetProposedOrderQuantityWithoutBaseUnit(module);
                    RemoveAccessory(this.SolutionGraph, module, "6ES7133-6CV15-1AM0");
                }
                else if (connected)
                {
                    this.TrySetProposedOrderQuantityWithBaseUnits(module);
                    RemoveAccessory(this.SolutionGraph, module, "6ES7133-6CV15-1AM0");
                }
                else
                    ChangeConfigurationControlBaseUnit(module, device);
            }
        }

        private void TrySetProposedOrderQuantityWithBaseUnits(Article module)
        {
            // Only base units not already at the target quantity are written, so repeated runs
            // change nothing.
            foreach (var accessory in this.SolutionGraph.GetArticles<Article>(module, false).Where(accessory => this.ProductService.IsMemberOfArticleGroup(accessory.Mlfb, "BaseUnit")).Where(accessory => accessory.ProposedOrderQuantity != 1))
                accessory.ProposedOrderQuantity = 1;
        }

        private void TrySetProposedOrderQuantityWithoutBaseUnit(Article module)
        {
            foreach (var accessory in this.SolutionGraph.GetArticles<Article>(module, false).Where(accessory => this.ProductService.IsMemberOfArticleGroup(accessory.Mlfb, "BaseUnit")).Where(accessory => accessory.ProposedOrderQuantity != 0))
                accessory.ProposedOrderQuantity = 0;
        }
    }
}
