namespace Cyravex.SelectionTool.Business.Rules.Et200M
{
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Business.Rules;
using Cyravex.Rule;

/// <summary>
/// Reports an error for a plugged interface module that the device's settings exclude, as the
/// catalog does for the interface slots: a standard interface module ("ImStandard") on a failsafe
/// device, or a redundant bundle ("RedundantBundle") on a device without redundant interface
/// modules. A missing redundant interface module is left to
/// <see cref="WrongRedundantInterfacemoduleRule"/>.
/// </summary>
public class WrongInterfaceModuleRule : BaseDeviceRuleEt200M
{
    public WrongInterfaceModuleRule()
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

        var isFailsafe = device.Properties.GetKeyValue("Failsafe") as string == "StandardAndFailsafe";
        var isRedundant = device.Properties.GetKeyValue("RedundantInterfacemodule") as string == bool.TrueString;
        var wrongInterfaceModule = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, ArticleProperties.Values.ArticleGroup.Interfacemodule, deviceGraph, ProductService)
            .FirstOrDefault(im => (isFailsafe && ProductService.IsMemberOfArticleGroup(im.Mlfb, ArticleProperties.Values.ArticleGroup.ImStandard))
                                  || (!isRedundant && ProductService.IsMemberOfArticleGroup(im.Mlfb, ArticleProperties.Values.ArticleGroup.RedundantBundle)));

        if (null == wrongInterfaceModule)
        {
            return;
        }

        ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { wrongInterfaceModule } });

        FactLocator.Retract(device);
        FactLocator.Retract(deviceGraph);
    }

    public override bool When()
    {
        return base.When() && IterateDevices(d => "ET200_M" == d.DeviceTypeId);
    }
}
}
