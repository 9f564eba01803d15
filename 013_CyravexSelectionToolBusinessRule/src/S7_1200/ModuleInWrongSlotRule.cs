namespace Cyravex.SelectionTool.Business.Rules.S7_1200
{
  using System.Collections.Generic;
  using System.Linq;
  using System.Text;

  using Cyravex.Business.SelectionTool.Model;
  using Cyravex.Rule;

  /// <summary>
  /// The position rules of a module do not allow it to be plugged into the indicated slot
  /// </summary>
  public class ModuleInWrongSlotRule : BaseDeviceRuleS71200
  {
    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ModuleInWrongSlotRule"/> class.
    /// </summary>
    public ModuleInWrongSlotRule()
    {
      this.RuleType = Cyravex.Business.Rules.RuleTypes.Error;
    }
    #endregion

    #region Methods
    private void CheckModuleSlotPosition(Slot currentSlot, Module module, Device device, IEnumerable<SlotType> rackStructure, ISolutionGraph deviceGraph)
    {
      // A slot the product service accepts needs no further checks. Only the plug-in rules decide
      // validity here.
      if (this.ProductService.AllowToSelectSlot(currentSlot, module.Mlfb, false, device.DeviceTypeId, deviceGraph))
      {
        // only check the plug-in rules at this point.
        return;
      }
     
      // Collects the slot names the module may use, so the message can suggest alternatives.
      var rows = this.ProductService.GetSlotAssignment(module.Mlfb);
      StringBuilder rackAssignment = new StringBuilder();

      if (rows != null)
      {
        foreach (SlotType possibleSlotType in rows)
        {
          if (null == possibleSlotType)
          {
            continue;
          }

          // check if the racks structure contains that slot at all
          var correctSlotType = rackStructure.Where(slotType => slotType.SlotId == possibleSlotType.SlotId).FirstOrDefault();
          
          if (null == correctSlotType)
          {
            continue;
          }

          // Each name is followed by ", ", so the list ends with a trailing separator. It is empty
          // when no allowed slot exists in this rack.
          rackAssignment.Append(possibleSlotType.SlotName + ", ");
        }
      }

      this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { currentSlot.Name, rackAssignment.ToString() } });
      // Retracting the device in the middle of the loops does not stop the loops. Further
      // misplaced modules on the same device still report.
      this.FactLocator.Retract(device);
    }

    /// <summary>
    /// This method is called by the rule engine when a device is 'indicated' for this rule
    /// </summary>
    /// <param name="deviceGraph">The <see cref="ISolutionGraph"/> of the device containing the hardware configuration</param>
    protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
    {
      Device device = GetDevice(deviceGraph);

      if (null == device)
      {
        // No device found in graph??
        return;
      }

      foreach(var rack in DeviceHelper.GetRacks(deviceGraph, device, false))
      {
        var avaiableSlots = this.ProductService.GetSlotTypes(rack.Mlfb, device.DeviceTypeId).ToList();

        // Racks with no known slot types for this device type cannot be validated and are skipped.
        if (!avaiableSlots.Any())
        {
          continue;
        }

        foreach (var slot in deviceGraph.GetSlots(rack))
        {
          Module currentModule = deviceGraph.GetModule(slot);

          // Empty slots are not checked.
          if (null == currentModule)
          {
            continue;
          }

          this.CheckModuleSlotPosition(slot, currentModule, device, avaiableSlots, deviceGraph);
        }
      }
    }

    /// <summary>
    /// Determines if the rule can be executed.
    /// </summary>
    /// <returns><code>true</code> if the rule can be executed</returns>
    public override bool When()
    {
      if (!base.When())
      {
        return false;
      }

      return this.IterateDevices(d => DeviceTypes.Controller.S1200 == d.DeviceTypeId);
    }
    #endregion
  }
}
