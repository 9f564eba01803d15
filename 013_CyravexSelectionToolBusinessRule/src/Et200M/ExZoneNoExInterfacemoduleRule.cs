/*
 * Reports an error for an ET200_M device whose ExZone property is exactly "True" when the first
 * interface module plugged in its racks belongs to the Im1531 article group. The check ends with
 * no violation on a null device, any other ExZone value, no interface module, or a first module
 * outside that group. A violation retracts the device and its graph.
 */
namespace Cyravex.SelectionTool.Business.Rules.Et200M
{
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Business.Rules;
using Cyravex.Rule;

public class ExZoneNoExInterfacemoduleRule : BaseDeviceRuleEt200M
{
    public ExZoneNoExInterfacemoduleRule()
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

        var isOutsideExZone = (device.Properties.GetKeyValue("ExZone") as string == bool.TrueString);
        if (!isOutsideExZone)
        {
            return;
        }

        var interfaceModules = SolutionProductHelper
            .GetPluggedModulesInRacksByArticleGroup(device, ArticleProperties.Values.ArticleGroup.Interfacemodule, deviceGraph, ProductService);

        if (!interfaceModules.Any())
        {
            return;
        }

        // Only the first interface module is checked, and any further ones are ignored by this
        // rule.
        var first = interfaceModules.First();

        if (!ProductService.IsMemberOfArticleGroup(first.Mlfb, ArticleProperties.Values.ArticleGroup.Im1531))
        {
            return;
        }

        ConstraintViolations.Add(new RuleConstraintViolation(device, this));

        FactLocator.Retract(device);
        FactLocator.Retract(deviceGraph);
    }

    public override bool When()
    {
        return base.When() && IterateDevices(d => "ET200_M" == d.DeviceTypeId);
    }
}
}
