/*
 * For devices created by the sizer, re-enables every disabled slot in the device's racks and then
 * disables the slot holding the sizer-created CPU; OnDeviceSelected queues qualifying device
 * graphs and DisableCpuSlot processes the queue.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Base
{
  public abstract class BaseDisableSizerCpuSlotAutoRule : PureBaseDeviceRule
  {
    public BaseDisableSizerCpuSlotAutoRule()
    {
      RuleType = "Auto";
    }

    protected void DisableCpuSlot()
    {
      foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
      {
        var device = GetDevice(deviceGraph);
        // The first article plugged in a rack that has a CreatedBySizer property and belongs to
        // the "Cpu" group; devices without one are skipped and their slots left untouched.
        var sizedCpu = DeviceHelper.GetArticlesPluggedInRacks(deviceGraph, device).Where(article => article.Properties.ContainsKey("CreatedBySizer")).Where(article => ProductService.IsMemberOfArticleGroup(article.Mlfb, "Cpu")).FirstOrDefault();
        if (null == sizedCpu)
        {
          continue;
        }
        var cpuSlot = ArticleHelper.GetSlot(SolutionGraph, sizedCpu);
        // Resetting first leaves the CPU slot as the only slot this step disables.
        ResetSlotIsEnabled(deviceGraph, device);
        if (cpuSlot.IsEnabled)
        {
          cpuSlot.IsEnabled = false;
        }
      }
    }

    protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
    {
      var device = GetDevice(deviceGraph);
      if (!device.Properties.ContainsKey("CreatedBySizer"))
      {
        return;
      }
      WhenResults.Add(new RuleConstraint(deviceGraph, this));
    }

    private static void ResetSlotIsEnabled(ISolutionGraph deviceGraph, Device device)
    {
      DeviceHelper.GetRacks(deviceGraph, device).SelectMany(rack => RackHelper.GetSlots(deviceGraph, rack)).Where(slt => !slt.IsEnabled).ForEach(slt => slt.IsEnabled = true);
    }
  }

}
