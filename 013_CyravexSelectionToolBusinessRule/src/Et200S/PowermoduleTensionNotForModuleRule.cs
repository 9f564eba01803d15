/*
 * Reports an error on an ET200_S device for each electronic module that
 * Helper.ModuleIsAllowedForPowerModule rejects for its load group's supplying module. Unlike the
 * fact-based rules, it computes the load groups itself through
 * CalculationServiceEt200S.GetLoadGroups. Each rejected module adds its own violation naming that
 * module, and the device and graph are retracted for each one.
 */
using System;
using System.Linq;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Business.Calculation.IoSystems;
using Cyravex.SelectionTool.Business.Rules.ET200S.Facts;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Rule;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific;
using Cyravex.Business.SelectionTool.Specific.IoSystems.S;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    public class PowermoduleTensionNotForModuleRule : BaseDeviceRuleEt200S
    {
        public PowermoduleTensionNotForModuleRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            var electronicmodules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "ElectronicModule", deviceGraph, ProductService).ToList();
            // The load groups are computed before the empty check, so GetLoadGroups runs even when
            // no electronic module is plugged.
            var loadGroups = CalculationServiceEt200S.GetLoadGroups(device, deviceGraph, ProductService).ToList();

            if (!electronicmodules.Any())
            {
                return;
            }

            foreach (var electronicmodule in electronicmodules)
            {
                // A module that is in no load group, or whose group has no supplying module, is
                // not checked and raises nothing.
                var loadgroup = loadGroups.FirstOrDefault(group => group.Modules.Contains(electronicmodule));

                if (null != loadgroup)
                {
                    var powermodule = loadgroup.ModuleWithSupply;

                    if ((null != powermodule) && (!Helper.ModuleIsAllowedForPowerModule(electronicmodule.Mlfb, powermodule, ProductService)))
                    {
                        ConstraintViolations.Add(new RuleConstraintViolation() { Object = device, Rule = this, InvolvedObjects = new object[] { electronicmodule } });
                        FactLocator.Retract(device);
                        FactLocator.Retract(deviceGraph);
                    }
                }
            }
        }

        /// <summary>
        /// The base condition must hold first; only then are devices whose DeviceTypeId is
        /// "ET200_S" selected.
        /// </summary>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
        }
    }
}
