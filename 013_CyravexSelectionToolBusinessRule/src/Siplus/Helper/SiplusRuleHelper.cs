/*
 * Static checks that compare one SIPLUS option set on a device with every module plugged into that
 * device's racks. Each check returns true when the option is unset or off. Otherwise it scans the
 * modules and returns false at the first one that lacks support, passing that module out. The out
 * value is null on an early true. After a full scan it holds the last module examined, so it means
 * something only when the result is false. With no modules, every check passes.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.Siplus.Helper
{
  public class SiplusRuleHelper
  {
    /// <summary>
    /// These are the exact strings "True" and "False". The match is case-sensitive, so only "False"
    /// turns a check off; for example "false" turns it on.
    /// </summary>
    private static readonly string IsAllowed = bool.TrueString;
    private static readonly string IsNotAllowed = bool.FalseString;

    public static bool CheckAdvancedEnvironmentalConditionsLimit(Device device, IProductService productService, ISolutionGraph deviceGraph, out Article notSupportedArticle)
    {
      notSupportedArticle = null;

      var advancedEnvironmentalConditionsProperty = device.GetProperty("AdvancedEnvironmentalConditions") as string;

      if (null == advancedEnvironmentalConditionsProperty || advancedEnvironmentalConditionsProperty == SiplusRuleHelper.IsNotAllowed)
      {
        return true;
      }

      var modules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device);

      foreach (Module module in modules)
      {
        notSupportedArticle = module;

        // The scan stops at the first module whose property does not read as true.
        if (!productService.GetArticlePropertyValue(module.Mlfb, "AdvancedEnvironmentalConditions").AsBool())
        {
          return false;
        }
      }

      return true;
    }

    public static bool CheckConformalCoatingLimit(Device device, IProductService productService, ISolutionGraph deviceGraph, out Article notSupportedArticle)
    {
      notSupportedArticle = null;

      var conformalCoatingProperty = device.GetProperty("ConformalCoating") as string;

      if (null == conformalCoatingProperty || conformalCoatingProperty == SiplusRuleHelper.IsNotAllowed)
      {
        return true;
      }

      var modules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device);

      foreach (Module module in modules)
      {
        notSupportedArticle = module;

        if (!productService.GetArticlePropertyValue(module.Mlfb, "ConformalCoating").AsBool())
        {
          return false;
        }
      }

      return true;
    }

    public static bool CheckSiplusExtremeRailLimits(Device device, IProductService productService, ISolutionGraph deviceGraph, out Article notSupportedArticle)
    {
      notSupportedArticle = null;

      var siplusExtremeRailProperty = device.GetProperty("SiplusExtremeRail") as string;

      // An empty value or "None" means no extreme-rail requirement.
      if (string.IsNullOrEmpty(siplusExtremeRailProperty) || siplusExtremeRailProperty == "None")
      {
        return true;
      }

      // This T1/TX class decides which module rail types are accepted.
      var class2TypeProperty = device.GetProperty("SiplusExtremeRail.T1TX") as string;

      var modules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device);

      foreach (Module module in modules)
      {
        notSupportedArticle = module;

        // For T1, a module passes with rail type T1 or TX, or with the EN50155 flag. For TX, only
        // rail type TX passes.
        switch (class2TypeProperty)
        {
          case "T1":
            var moduleRailType = productService.GetArticlePropertyValue(module.Mlfb, "SiplusRailType").AsString(null, false);
            var moduleEn50155Type = productService.GetArticlePropertyValue(module.Mlfb, "EN50155").AsBool();

            if (moduleRailType != "T1" && moduleRailType != "TX" && !moduleEn50155Type)
            {
              return false;
            }

            break;

          case "TX":
            if (productService.GetArticlePropertyValue(module.Mlfb, "SiplusRailType").AsString(null, false) != "TX")
            {
              return false;
            }

            break;

          default:
            // Any other class, including a missing one, fails on the first module. A device
            // without modules still passes.
            return false;
        }
      }

      return true;
    }

    public static bool CheckInstallationHeightLimit(Device device, IProductService productService, ISolutionGraph deviceGraph, out Article notSupportedArticle)
    {
      notSupportedArticle = null;

      string installationHeightProperty = device.GetProperty("InstallationHeight") as string;

      if(string.IsNullOrEmpty(installationHeightProperty))
      {
        return true;
      }

      // ET200_S devices may go up to 2000 without any module check. For every other type, any
      // height above 0 needs module checks.
      double limitHeight = device.DeviceTypeId == "ET200_S" ? 2000 : 0;      
      
      // Unparsable text leaves selectedHeight at 0, which then passes below. NumberStyles.Any with
      // the invariant culture reads "2,500" as 2500.
      double.TryParse(installationHeightProperty, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double selectedHeight);

      // Example: ET200_S with "1500" passes here. With "3000", every module must allow at least
      // 3000.
      if(selectedHeight <= limitHeight)
      {
        return true;
      }

      var modules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device);

      foreach (Module module in modules)
      {
        notSupportedArticle = module;

        Units.ValueWithUnit valueWithUnitHeight = productService.GetArticlePropertyValue(module.Mlfb, "InstallationHeightMax");
        int maxHeight = valueWithUnitHeight.AsInt();

        // A module without InstallationHeightMax fails. A module whose maximum is below the
        // selected height also fails, for example 3000 against 2000.
        if (valueWithUnitHeight.IsNull || selectedHeight > maxHeight)
        {
          return false;
        }
      }

      return true;
    }
  }
}
