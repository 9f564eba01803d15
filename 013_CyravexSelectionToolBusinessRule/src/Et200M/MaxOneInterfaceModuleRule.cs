/*
 * Reports an error when more than one interface module is plugged in the racks of an ET200_M
 * device that is not set for a redundant interface module. For example, two interface modules with
 * RedundantInterfacemodule unset give a count of 2 and a violation. The same pair with the
 * property "True" is not checked here.
 */
namespace Cyravex.SelectionTool.Business.Rules.Et200M
{
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Business.Rules;
using Cyravex.Rule;

public class MaxOneInterfaceModuleRule : BaseDeviceRuleEt200M
{
    public MaxOneInterfaceModuleRule()
    {
        RuleType = RuleTypes.Error;
    }

    protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
    {
        var device = GetDevice(deviceGraph);

        var hasRedundantInterfaceModule = (device.Properties.GetKeyValue("RedundantInterfacemodule") as string == bool.TrueString);

        if (hasRedundantInterfaceModule)
        {
            return;
        }

        // The count runs over every module in the device's racks, keeping those in the
        // Interfacemodule article group.
        var amountOfInterfaceModules = deviceGraph
            .GetModulesPluggedInRacks(device)
            .Count(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, ArticleProperties.Values.ArticleGroup.Interfacemodule));

        if (amountOfInterfaceModules > 1)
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
