/*
 * Reports an error when an ET200_M device carries modules of the NotForStandardInterfacemodule
 * article group and the first plugged interface module belongs to the ImStandard group. A null
 * device, no such modules, no interface module or a non-standard first interface module skips the
 * rule. A violation names the first restricted module and retracts the device and its graph.
 */
namespace Cyravex.SelectionTool.Business.Rules.Et200M
{
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.Rules;
using Cyravex.Rule;

public class ModuleNotForStandardInterfacemoduleRule : BaseDeviceRuleEt200M
{
    public ModuleNotForStandardInterfacemoduleRule()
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

        // This is a deferred query, so it is evaluated again by Any and by First below.
        var modules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device)
            .Where(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, ArticleProperties.Values.ArticleGroup.NotForStandardInterfacemodule));

        if (!modules.Any())
        {
            return;
        }

        var interfaceModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, ArticleProperties.Values.ArticleGroup.Interfacemodule, deviceGraph, ProductService).ToArray();

        if (!interfaceModules.Any())
        {
            return;
        }

        // Only the first interface module decides the result; later interface modules have no
        // effect.
        if (!ProductService.IsMemberOfArticleGroup(interfaceModules.First().Mlfb, ArticleProperties.Values.ArticleGroup.ImStandard))
        {
            return;
        }

        ConstraintViolations.Add(new RuleConstraintViolation
        {
            Object = device,
            Rule = this,
            InvolvedObjects = new object[] { modules.First() }
        });

        FactLocator.Retract(device);
        FactLocator.Retract(deviceGraph);
    }

    public override bool When()
    {
        return base.When() && IterateDevices(d => "ET200_M" == d.DeviceTypeId);
    }
}
}
