/*
 * Error-level rule for controller and IO-system devices that checks their plugged modules against
 * four SIPLUS device options. The options are advanced environmental conditions, conformal
 * coating, extreme rail and installation height. OnDeviceSelected runs the SiplusRuleHelper checks
 * in a fixed order. The first check that fails adds a violation naming the offending article and
 * the check. That check also retracts the device and its graph from the fact store, and no later
 * check runs.
 */
using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Siplus.Helper;

namespace Cyravex.SelectionTool.Business.Rules.Siplus
{
  public class ArticleHasSiplusConditionsRule : BaseDeviceRule
  {
    public ArticleHasSiplusConditionsRule()
    {
      RuleType = "Error";
    }

    protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
    {
      Device device = GetDevice(deviceGraph);

      if (null == device)
      {
        return;
      }

      // This placeholder never reaches a violation, because each helper assigns the out argument
      // before it returns.
      Article notSupportedArticle = new Article(" ");

      // A device that fails several checks gets only one violation, for the earliest check in this
      // order.
      if (!SiplusRuleHelper.CheckAdvancedEnvironmentalConditionsLimit(device, ProductService, deviceGraph, out notSupportedArticle))
      {
        SendViolation(deviceGraph, device, "AdvancedEnvironmentalConditions", notSupportedArticle);
        return;
      }

      if (!SiplusRuleHelper.CheckConformalCoatingLimit(device, ProductService, deviceGraph, out notSupportedArticle))
      {
        SendViolation(deviceGraph, device, "ConformalCoating", notSupportedArticle);
        return;
      }

      if (!SiplusRuleHelper.CheckSiplusExtremeRailLimits(device, ProductService, deviceGraph, out notSupportedArticle))
      {
        SendViolation(deviceGraph, device, "SiplusExtremeRail", notSupportedArticle);
        return;
      }

      if (!SiplusRuleHelper.CheckInstallationHeightLimit(device, ProductService, deviceGraph, out notSupportedArticle))
      {
        SendViolation(deviceGraph, device, "InstallationHeight", notSupportedArticle);
        return;
      }
    }

    /// <summary>
    /// The violation carries the failing article and the display text looked up by the check's key,
    /// such as "ConformalCoating". Both the device and its graph are retracted afterwards.
    /// </summary>
    private void SendViolation(ISolutionGraph deviceGraph, Device device, string typeViolation, Article notSupportedArticle)
    {
      ConstraintViolations.Add(new RuleConstraintViolation(device, this) { InvolvedObjects = new object[] { notSupportedArticle, TextProvider.GetText(typeViolation)} });
      FactLocator.Retract(device);
      FactLocator.Retract(deviceGraph);
    }


    public override bool When()
    {
      if (!base.When())
      {
        return false;
      }

      var deviceTypesForRule = DeviceTypes.Controller.All.Union(DeviceTypes.IoSystems.All);

      return IterateDevices(d => deviceTypesForRule.Contains(d.DeviceTypeId));
    }

  }
}
