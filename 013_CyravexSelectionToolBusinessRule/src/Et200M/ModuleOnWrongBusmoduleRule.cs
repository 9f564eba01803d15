/*
 * Reports an error for an ET200_M device with an active backplane bus when a module whose Width
 * property equals 80.0, or a separator module, sits on a position that the helper below detects.
 * The candidates come from the rack modules and the SeparatorModule article group, are merged, and
 * are checked in order. The first match records a violation naming the module, retracts the device
 * and graph, and ends the scan. A device whose ActiveBackplaneBus is not exactly "True" is
 * skipped.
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

public class ModuleOnWrongBusmoduleRule : BaseDeviceRuleEt200M
{
    public ModuleOnWrongBusmoduleRule()
    {
        RuleType = RuleTypes.Error;
    }

    protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
    {
        var device = GetDevice(deviceGraph);

        var active = (device.Properties.GetKeyValue("ActiveBackplaneBus") as string == bool.TrueString);

        if (!active)
        {
            return;
        }

        var backplaneModules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device)
                                     .Where(module => ProductService.GetArticlePropertyValue(module.Mlfb, "Width").NumberValueIsEqual(80.0))
                                     .ToList();

        var modules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, ArticleProperties.Values.ArticleGroup.SeparatorModule, deviceGraph, ProductService).ToList();

        // Union drops repeated entries, so a module found by both queries is checked once.
        var allModules = backplaneModules.Union(modules).ToList();

        if (!allModules.Any())
        {
            return;
        }

        foreach (var module in allModules)
        {
            if (IsPluggedOnRightHalfOf2X40MmBackplaneModule(deviceGraph, module))
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { module }
                });
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
                return;
            }
        }
    }

    /// <summary>
    /// Returns true when the module's own slot holds a bus module listed in
    /// GetBusUnitsForTwo40MmModules. It also returns true when the predecessor slot holds such a
    /// bus module and that bus module occupies exactly one slot. Example: a slot without a listed
    /// bus module whose predecessor has a listed one spanning one slot gives true. If it spans two
    /// slots, or the predecessor has no bus module, the result is false.
    /// </summary>
    private bool IsPluggedOnRightHalfOf2X40MmBackplaneModule(ISolutionGraph deviceGraph, Module module)
    {
        var slotWithModule = ArticleHelper.GetSlot(deviceGraph, module);

        if (null == slotWithModule)
        {
            return false;
        }

        var busUnit = SlotHelper.GetArticles(deviceGraph, slotWithModule).FirstOrDefault(
                art => ProductService.IsMemberOfArticleGroup(art.Mlfb, ArticleProperties.Values.ArticleGroup.BusModule));

        if (null != busUnit && ActivBusModules.GetBusUnitsForTwo40MmModules.Contains(busUnit.Mlfb))
        {
            return true;
        }
        var predecessorSlot = SlotHelper.GetPredecessorSlot(deviceGraph, slotWithModule, true);
        if (null == predecessorSlot)
        {
            return false;
        }

        var buModule = SlotHelper.GetArticles(deviceGraph, predecessorSlot).FirstOrDefault(
                        art => ProductService.IsMemberOfArticleGroup(art.Mlfb, ArticleProperties.Values.ArticleGroup.BusModule));

        if (null == buModule)
        {
            return false;
        }

        if (!ActivBusModules.GetBusUnitsForTwo40MmModules.Contains(buModule.Mlfb))
        {
            return false;
        }

        var nextSlotAfterBuModule = ArticleHelper.GetSlots(deviceGraph, buModule);

        if (nextSlotAfterBuModule.Count() != 1)
        {
            return false;
        }

        return true;
    }

    public override bool When()
    {
        return base.When() && IterateDevices(d => "ET200_M" == d.DeviceTypeId);
    }
}
}
