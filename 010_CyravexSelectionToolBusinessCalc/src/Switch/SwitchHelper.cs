/*
 * Static checks on switch articles and devices, reading Voltage and VoltageType for an article
 * from the product service.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Calculation.Switch
{
  public static class SwitchHelper
  {
    public static bool HasVoltageDc24Volt(IProductService productService, Article article)
    {
      var voltage = productService.GetPropertyValueById(article.Mlfb, "Voltage").AsDouble();
      var voltageType = productService.GetPropertyValueById(article.Mlfb, "VoltageType").AsString();
      // Double.Epsilon is the smallest positive double, so the voltage must equal 24 exactly; an
      // AC/DC rating also counts as DC.
      return (voltageType == "DC" || voltageType == "AC/DC") && Math.Abs(voltage - 24) < Double.Epsilon;
    }

    public static bool HasVoltageAc220Volt(IProductService productService, Article article)
    {
      var voltage = productService.GetPropertyValueById(article.Mlfb, "Voltage").AsDouble();
      var voltageType = productService.GetPropertyValueById(article.Mlfb, "VoltageType").AsString();
      // The same rule applies for AC: 220 must match exactly and AC/DC is accepted, so 230 fails.
      return (voltageType == "AC" || voltageType == "AC/DC") && Math.Abs(voltage - 220) < Double.Epsilon;
    }

    public static bool IsSwitch(IProductService productService, Device device)
    {
      // Tests the device's type id against the switch type list.
      return DeviceTypes.IndustrialCommunication.GetSwitches().Contains(device.DeviceTypeId);
    }
  }
}
