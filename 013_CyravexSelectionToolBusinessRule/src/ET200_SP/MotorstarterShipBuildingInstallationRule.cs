/*
 * Reports an informational, acknowledgeable violation when an ET200_SP device is flagged for ship
 * building and some of its motor starter modules lack an accessory from the AdditionalMounting
 * group. All such modules are gathered into one list, which becomes the single involved object of
 * one violation per device. Correct reads that list back and plugs the same mounting accessory
 * onto each module in it. Then() inserts a passed fact for the rule after the base work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using SolutionFactory = Cyravex.Business.SelectionTool.Model.SolutionFactory;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class MotorstarterShipBuildingInstallationRule : BaseDeviceRuleEt200Sp, IAcknowledgebalRule, IRuleConstraintViolationCorrection
    {
        public MotorstarterShipBuildingInstallationRule()
        {
            RuleType = "Info";
        }

        public bool Correct(RuleConstraintViolation violation)
        {
            if (violation == null)
            {
                throw new Exception("violation is null");
            }

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            // The whole list was stored as one involved object; List<Module> implements
            // IList<Module>, so the cast succeeds for violations built by OnDeviceSelected.
            var motorStarterModules = violation.InvolvedObjects.FirstOrDefault() as IList<Module>;
            if (null == motorStarterModules)
            {
                return false;
            }

            // Each listed module gets a fresh accessory instance; no re-check for an existing
            // mounting is made here.
            foreach (var motorStarterModule in motorStarterModules)
            {
                var accessory = SolutionFactory.CreateAccessory("3RK1908-1EA00-1BP0");
                solutionGraph.AddAccessory(motorStarterModule, accessory);
            }

            return true;
        }

        private bool MotorstarterHasAlreadyAdditionalMounting(ISolutionGraph solutionGraph, Module motorStarterModule)
        {
            return solutionGraph.GetAccessories(motorStarterModule)
                .Any(accessory => ProductService.IsMemberOfArticleGroup(accessory.Mlfb, "AdditionalMounting"));
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            // A null device gives a null property through the null-conditional and so ends at the
            // empty check below, with no exception.
            var propertyShipBuilding = device?.Properties.GetKeyValue("ShipBuilding") as string;

            if (string.IsNullOrEmpty(propertyShipBuilding))
            {
                return;
            }

            // Once a value is present, only the exact string "False" turns the check off; any
            // other non-empty value, such as "True" or "false", counts as ship building.
            if (propertyShipBuilding == bool.FalseString)
            {
                return;
            }

            var motorStarterModules =
                deviceGraph.GetModules(device, false)
                    .Where(m => ProductService.IsMemberOfArticleGroup(m.Mlfb, "MotorStarter"))
                    .ToList();

            var modulesWithoutMounting = new List<Module>();
            foreach (var motorStarterModule in motorStarterModules)
            {
                var hasAlreadyAdditionalMounting = MotorstarterHasAlreadyAdditionalMounting(deviceGraph, motorStarterModule);
                if (!hasAlreadyAdditionalMounting)
                {
                    modulesWithoutMounting.Add(motorStarterModule);
                }
            }

            if (modulesWithoutMounting.Any())
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] {modulesWithoutMounting}
                });
            }
        }

        public override void Then()
        {
            base.Then();

            FactLocator.Insert(new RulePassedFact<MotorstarterShipBuildingInstallationRule>(), this);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
