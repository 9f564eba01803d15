/*
 * Reports an error for an ET200_M device whose RedundantInterfacemodule property is exactly "True"
 * while none of its plugged interface modules belongs to the Redundant article group. A null
 * device or no interface module at all skips the rule, so the flag set with no interface module is
 * not reported. A violation is recorded once, and the device and its graph are retracted.
 */
namespace Cyravex.SelectionTool.Business.Rules.Et200M
{
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Business.Rules;
using Cyravex.Rule;

public class WrongRedundantInterfacemoduleRule : BaseDeviceRuleEt200M
{
    public WrongRedundantInterfacemoduleRule()
    {
        RuleType = RuleTypes.Error;
    }

    protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
    {
        var device = GetDevice(deviceGraph);

        if (null == device)
        {
            return;
        }

        var interfacemodules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, ArticleProperties.Values.ArticleGroup.Interfacemodule, deviceGraph, ProductService).ToList();

        if (!interfacemodules.Any())
        {
            return;
        }

        // One redundant-group interface module among several is enough to satisfy the rule.
        var redundantInterfaceModules = interfacemodules.Any(im => this.ProductService.IsMemberOfArticleGroup(im.Mlfb, ArticleProperties.Values.ArticleGroup.Redundant));
        var hasRedundantInterfaceModule = (device.Properties.GetKeyValue("RedundantInterfacemodule") as string == bool.TrueString);

        if (!hasRedundantInterfaceModule)
        {
            return;
        }

        if (redundantInterfaceModules)
        {
            return;
        }

        ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });

        FactLocator.Retract(device);
        FactLocator.Retract(deviceGraph);
    }

    public override bool When()
    {
        return base.When() && IterateDevices(d => "ET200_M" == d.DeviceTypeId);
    }
}
}
