/*
 * Reports an Error on an ET200_SP device that has a DpMasterInterface module but no
 * Interfacemodule or Cpu module plugged in its racks. The first DpMasterInterface module is named
 * as the involved object, and the device and its graph are then retracted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class DpMasterWithoutImCpuRule : BaseDeviceRuleEt200Sp
    {

        public DpMasterWithoutImCpuRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var modules = deviceGraph.GetModulesPluggedInRacks(device).Where(module => ProductService.IsMemberOfArticleGroup(module.Mlfb,"DpMasterInterface")).ToList();

            // Devices without any DpMasterInterface module are not checked further.
            if (!modules.Any())
            {
                return;
            }

            var list = new List<String>(){"Interfacemodule", "Cpu"};

            // The device passes if any plugged module matches either group in the list, so one Cpu
            // alone is enough.
            if (!device.GetPluggedModulesInRacksByArticleGroups(list, deviceGraph, ProductService, true).Any())
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { modules.First() }
                });

                // ReSharper disable once SuspiciousTypeConversion.Global
                FactLocator.Retract(device);
                // ReSharper disable once SuspiciousTypeConversion.Global
                FactLocator.Retract(deviceGraph);
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
