/*
 * Compares each rack's computed width on an ET200_S device with the rack article's "LengthUsable"
 * value, falling back to its "Width" property. One violation is added per oversized rack, carrying
 * its name, the limit and the actual width. The device and graph are not retracted, so several
 * racks can be reported in one pass.
 */
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
  /// <summary>
  /// Rule checks wehther the width of the racks exceeds the maximum width. 
  /// </summary>
  public class RackWidthExceededRule : BaseDeviceRuleEt200S
  {
    #region Constructors

    public RackWidthExceededRule()
    {
      RuleType = RuleTypes.Error;
    }

    protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
    {
      Device device = GetDevice(deviceGraph);
      // One-based counter used to label unnamed racks; it advances for every rack, so an unnamed
      // third rack is "Rack 3" even if the first two passed.
      int rackNumber = 1;

      foreach (var rack in DeviceHelper.GetRacks(deviceGraph, device, false))
      {
        var currentWidth = CalculationHelper.CalculateRackWidth(rack, device, deviceGraph, ProductService);
        var maxWidth = ProductService.GetArticlePropertyValue(rack.Mlfb, "LengthUsable");

        if (maxWidth.IsNull)
        {
          maxWidth = ProductService.GetArticlePropertyValue(rack.Mlfb, "Width");
        }

        // A rack whose article has neither property is not checked at all.
        if (!maxWidth.IsNull && maxWidth < currentWidth)
        {
          var rackName = "Rack " + rackNumber;

          if (!string.IsNullOrEmpty(rack.Name))
          {
            rackName = rack.Name;
          }

          ConstraintViolations.Add(new RuleConstraintViolation()
                                   {
                                     Object = device,
                                     Rule = this,
                                     InvolvedObjects = new object[] { rackName, maxWidth, currentWidth }
                                   });
        }

        ++rackNumber;
      }
    }

    public override bool When()
    {
      if (base.When() == false)
      {
        return false;
      }

      return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
    }

    #endregion
  }
}
