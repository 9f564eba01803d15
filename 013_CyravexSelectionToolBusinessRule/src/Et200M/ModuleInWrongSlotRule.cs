/*
 * Reports an error for the first module plugged in an ET200_M device's racks that sits in the
 * wrong slot. Each module is classified by its article groups. Interface modules must be in an
 * interface slot, whose position depends on the redundant power supply and redundant interface
 * module flags. Power supplies must be in the slot named "PS", and every other module must be in
 * neither kind of slot. The first misplaced module produces one violation naming it and its slot,
 * retracts the device and graph, and stops the scan.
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

public class ModuleInWrongSlotRule : BaseDeviceRuleEt200M
{
    private const string PowerSupplySlotName = "PS";

    public ModuleInWrongSlotRule()
    {
        RuleType = RuleTypes.Error;
    }

    /// <summary>
    /// Interface slot positions are 1 without a redundant power supply and 2 with one; a redundant
    /// interface module adds 2 or 3 respectively. Example: with both flags "True", slot position 3
    /// fails the first two checks and matches the last block, returning true, while position 1
    /// returns false.
    /// </summary>
    private bool IsInterfaceSlot(Device device, Slot slot)
    {
        var isRedundantPowerSupply = (device.Properties.GetKeyValue("RedundantPowerSupply") as string == bool.TrueString);
        var hasRedundantInterfaceModule = (device.Properties.GetKeyValue("RedundantInterfacemodule") as string == bool.TrueString);

        if (!isRedundantPowerSupply && slot.SlotPositionInRack == 1)
        {
            return true;
        }

        if (isRedundantPowerSupply && slot.SlotPositionInRack == 2)
        {
            return true;
        }

        if (!isRedundantPowerSupply&hasRedundantInterfaceModule)
        {
            if (slot.SlotPositionInRack == 1 || slot.SlotPositionInRack == 2)
            {
                return true;
            }
        }

        if (isRedundantPowerSupply & hasRedundantInterfaceModule)
        {
            if (slot.SlotPositionInRack == 2 || slot.SlotPositionInRack == 3)
            {
                return true;
            }
        }

        return false;
    }

    private bool HasModuleRightSlotPosition(Device device, Module module, out Slot wrongSlot, ISolutionGraph deviceGraph)
    {
        if (null == module)
        {
            throw new RuleException(this, "module is null.");
        }

        if (null == deviceGraph)
        {
            throw new RuleException(this, "solution graph is null.");
        }

        var articleGroups = ProductService.GetArticleGroupNames(module.Mlfb);
        // The out slot is the module's current slot whatever the outcome, so the caller can name
        // it in the violation.
        wrongSlot = ArticleHelper.GetSlot(deviceGraph, module);

        if (articleGroups.Contains(ArticleProperties.Values.ArticleGroup.Interfacemodule)) //Inferfacemodules must be in Slot1(not on redundant PowerSupply) or Slot2 (on redundant PowerSupply)
        {
            return IsInterfaceSlot(device, wrongSlot);
        }

        if (articleGroups.Contains(ArticleProperties.Values.ArticleGroup.PowerSupply))
        {
            return wrongSlot.Name == PowerSupplySlotName;
        }

        // Modules that are neither interface modules nor power supplies must avoid both the PS
        // slot and the interface slots.
        return wrongSlot.Name != PowerSupplySlotName && !IsInterfaceSlot(device, wrongSlot) && wrongSlot.Name != PowerSupplySlotName;
    }

    protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
    {
        var device = GetDevice(deviceGraph);

        if (null == device)
        {
            return;
        }

        foreach (var module in DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device))
        {
            Slot wrongSlot;
            if (!HasModuleRightSlotPosition(device, module, out wrongSlot, deviceGraph))
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object      = device,
                    Rule        = this,
                    InvolvedObjects = new object[] {module, wrongSlot.Name}
                });

                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);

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
