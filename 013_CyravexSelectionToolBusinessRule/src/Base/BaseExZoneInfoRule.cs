/*
 * Info rule flagging a device when any of its racks holds a module, other than interface modules
 * and CPUs, whose "ExZone" product property is set and true. OnDeviceSelected queues the graph and
 * device as a pair; Then reads the pairs back and adds at most one violation per device.
 */
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.Base
{
  public class BaseExZoneInfoRule : PureBaseDeviceRule, IAcknowledgebalRule
  {
    public BaseExZoneInfoRule()
    {
      RuleType = "Info";
    }

    protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
    {
      if (null == deviceGraph)
      {
        return;
      }
      var device = GetDevice(deviceGraph);
      if (null == device)
      {
        return;
      }
      // Stored as an object array in the order graph, device; Then reads them back by index 0 and
      // 1.
      WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device }, this));
    }

    public override void Then()
    {
      base.Then();
      foreach (var result in GetWhenResultObjects<object[]>())
      {
        var deviceGraph = result[0] as ISolutionGraph;
        var device = result[1] as Device;
        if (null == deviceGraph || null == device)
        {
          continue;
        }
        var racks = DeviceHelper.GetRacks(deviceGraph, device, false);
        if (!racks.Any())
        {
          continue;
        }
        foreach (var rack in racks)
        {
          var pluggedModules = RackHelper.GetPluggedModules(deviceGraph, rack);
          var imCpuArticleGroups = new System.Collections.Generic.List<string> { "Interfacemodule", "Cpu" };
          // A module is skipped when it belongs to either group, since Intersect is non-empty for
          // any shared name.
          var modulesToCheck = pluggedModules.Where(
                                       module =>
                                       !ProductService.GetArticleGroupNames(module.Mlfb)
                                                      .Intersect(imCpuArticleGroups)
                                                      .Any()
                                       ).ToList();
          if (!modulesToCheck.Any())
          {
            continue;
          }
          var exZones = modulesToCheck.Select(
                                       pluggedModule =>
                                       ProductService.GetArticlePropertyValue(pluggedModule.Mlfb, "ExZone") as ValueWithUnit);
          // A value that is null or reads false does not count; one true value on the rack is
          // enough.
          if (!exZones.Any(exZone => !exZone.IsNull && exZone.AsBool()))
          {
            continue;
          }
          ConstraintViolations.Add(new RuleConstraintViolation { Object = device, InvolvedObjects = new[] { device.Name }, Rule = this });
          // Stops at the first matching rack so a device is reported once even when several racks
          // qualify.
          break;
        }
      }
    }
  }
}
