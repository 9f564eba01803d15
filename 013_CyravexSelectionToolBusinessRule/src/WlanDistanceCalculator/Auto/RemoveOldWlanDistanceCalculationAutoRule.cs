/*
 * Auto rule for IWLAN_DistanceCalculator devices that carry a selection extension, which is an
 * association from the device to itself. For such a device it removes the accessories marked as
 * WLAN participant 0 (master) and 1 (slave). It then clears seven WLAN setting properties and
 * inserts a RulePassedFact for this rule. The WlanDistanceCalculator AllAutoRulesCompletedRule
 * waits for that fact. When and OnDeviceSelected both look up the extension in the service-located
 * solution graph.
 */
using System.Linq;
using System.Collections.Generic;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.Model;
using Cyravex.Rule.Fact;
using Cyravex.Rule;
using Cyravex.Graph;
using Cyravex.ServiceLocation;
using System;
using Cyravex.Units;
using System.Globalization;

namespace Cyravex.SelectionTool.Business.Rules.WlanDistanceCalculator.Auto
{
  public class RemoveOldWlanDistanceCalculationAutoRule : BaseDeviceAutoRule
  {
    public RemoveOldWlanDistanceCalculationAutoRule()
    {
      RuleType = "Auto";
    }

    private static IdentifiableAssociation GetSelectionExtension(ISolutionGraph solutionGraph, Identifiable identifiable)
    {
      return solutionGraph.GetOutgoingAssociations(identifiable).FirstOrDefault(association => IsSelectionExtension(identifiable, association));
    }

    /// <summary>
    /// Only a self-loop edge, with the object as both source and target, counts as the selection
    /// extension.
    /// </summary>
    private static bool IsSelectionExtension(IBusinessObject businessObject, IdentifiableAssociation edge)
    {
      return edge.Source == businessObject && edge.Target == businessObject;
    }

    protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
    {
      // Takes the device from the device graph passed in; the accessories and the edge are
      // looked up in the full solution.
      ISolutionGraph solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();
      Device device = GetDevice(deviceGraph);

      // A device without the extension returns before the pass fact is inserted.
      if (null == GetSelectionExtension(solutionGraph, device))
      {
        return;
      }

      List<Accessory> accessoriesList = solutionGraph.GetAccessories(device).ToList();

      // With no accessories, the properties are left in place, but the pass fact is still inserted
      // below.
      if (accessoriesList.Any())
      {
        List<Accessory> oldDevices = accessoriesList.Where(accessory => accessory.GetProperty("WlanParticipant") != null).ToList();

        // SingleOrDefault throws if two participants share a value. Because StringToInt yields 0
        // for unparsable text, a value such as "abc" counts as a master.
        Accessory master = oldDevices.SingleOrDefault(oldDevice => StringToInt(oldDevice.GetProperty("WlanParticipant") as string) == 0);
        Accessory slave = oldDevices.SingleOrDefault(oldDevice => StringToInt(oldDevice.GetProperty("WlanParticipant") as string) == 1);

        if(null != master)
        {
          solutionGraph.Remove(master);
        }

        if(null != slave)
        {
          solutionGraph.Remove(slave);
        }

        // These properties are removed whether or not a master or slave was found.
        device.RemoveProperty("Country");
        device.RemoveProperty("WlanStandard");
        device.RemoveProperty("WlanChannel");
        device.RemoveProperty("ProfiNet");
        device.RemoveProperty("ChannelWidth");
        device.RemoveProperty("GuardInterval");
        device.RemoveProperty("AntennaDistance");
      }

      FactLocator.Insert(new RulePassedFact<RemoveOldWlanDistanceCalculationAutoRule>(), this);
    }

    /// <summary>
    /// Returns 0 for null, non-numeric or out-of-range text, so "99999999999" gives 0; "1" gives 1.
    /// </summary>
    public static int StringToInt(string value)
    {
      int numberValue;
      if(!int.TryParse(value, out numberValue))
      {
        return 0;
      }
        
      return Convert.ToInt32(value, CultureInfo.InvariantCulture);
    }

    public override bool When()
    {
      if (!base.When())
      {
        return false;
      }

      var solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();

      // The extension check uses the device d being iterated.
      return IterateDevices(d => "IWLAN_DistanceCalculator" == d.DeviceTypeId && null != GetSelectionExtension(solutionGraph, d));
    }
  }
}
