/*
 * Warns about an ET200_M device when a module of the SeparatorModuleRequired article group plugged
 * in its racks has a FailsafeType value that IsStringAndNullOrEmpty accepts. It reports at most
 * one violation, naming the first such module. Being a warning, it does not retract the device or
 * its graph.
 */
namespace Cyravex.SelectionTool.Business.Rules.Et200M
{
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.Rules;
using Cyravex.Rule;

public class FailsafeLevelNotSetRule : BaseDeviceRuleEt200M
{
    public FailsafeLevelNotSetRule()
    {
        RuleType = RuleTypes.Warning;
    }

    protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
    {
        var device = GetDevice(deviceGraph);
        var modules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, ArticleProperties.Values.ArticleGroup.SeparatorModuleRequired, deviceGraph, ProductService);
        foreach (var module in modules)
        {
            object failsafetype;
            // The TryGetValue result is ignored. When the key is absent, failsafetype holds the
            // default null and goes straight to the check below.
            module.Properties.TryGetValue("FailsafeType",out failsafetype);
            if (failsafetype.IsStringAndNullOrEmpty())
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { module }
                });

                return;
            }
        }
    }

    public override bool When()
    {
        return base.When() && IterateDevices(d => "ET200_M" == d.DeviceTypeId);
    }
}
}
