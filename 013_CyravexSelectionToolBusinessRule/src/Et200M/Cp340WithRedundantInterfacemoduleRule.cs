/*
 * Reports an error for an ET200_M device whose RedundantInterfacemodule property is the exact
 * string "True" while any module plugged in its racks belongs to the "CP340" article group. On a
 * match it records one violation for the device and retracts both the device and its solution
 * graph.
 */
namespace Cyravex.SelectionTool.Business.Rules.Et200M
{
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.Mlfbs.Et200M;
using Cyravex.Collections.Generic;
using Cyravex.Business.Rules;
using Cyravex.Rule;

public class Cp340WithRedundantInterfacemoduleRule : BaseDeviceRuleEt200M
{
    public Cp340WithRedundantInterfacemoduleRule()
    {
        RuleType = RuleTypes.Error;
    }

    protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
    {
        var device = GetDevice(deviceGraph);

        var modulesPluggedInRacks = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).ToList();

        // This is an ordinal string comparison against bool.TrueString, so only "True" passes.
        // "true", a missing key or a non-string value all end the check.
        var hasRedundantInterfaceModule = (device.Properties.GetKeyValue("RedundantInterfacemodule") as string == bool.TrueString);

        if (!hasRedundantInterfaceModule)
        {
            return;
        }

        var hasRedundantModule = modulesPluggedInRacks.Any(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "CP340"));

        if (hasRedundantModule)
        {
            ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });

            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }
    }

    public override bool When()
    {
        return base.When() && IterateDevices(d => "ET200_M" == d.DeviceTypeId);
    }
}
}
