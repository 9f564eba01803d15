/*
 * Static helpers for the Dc24Volt configurator that decide whether a power supply may be created,
 * create one and select it, and test whether an interface or network already has one. Creation
 * runs a device command against the first selected project. It then finds the new device by
 * comparing the solution graph's devices before and after the command, and navigates back with
 * that device selected.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Core
{
  internal static class Dc24VoltConfiguratorHelper
  {
    public static bool CanCreateConnectedPowerSupply(ConfiguratorCore configuratorCore, Network network)
    {
      if (null == network)
      {
        return false;
      }

      Device powerSupply = Dc24VoltNetworkHelper.GetPowerSupply(network);

      // A connected power supply can be added only to an existing network that has none yet; a
      // null network gives false.
      return null == powerSupply;
    }

    public static bool CanCreateUnconnectedPowerSupply(ConfiguratorCore configuratorCore)
    {
      bool isDc24VoltConfigurator = configuratorCore.CurrentConfiguratorType == ConfiguratorTypes.Dc24Volt;
      bool isProjectSelected = configuratorCore.SelectedProjects.Any();

      return isDc24VoltConfigurator && isProjectSelected;
    }

    public static void CreateConnectedPowerSupply(ConfiguratorCore configuratorCore, Network network)
    {
      // The current selection is copied first so it can be kept if no new device turns up after
      // the command.
      List<object> objectsToSelect = new List<object>(configuratorCore.SelectedObjects);
      // Snapshot of the devices that exist before creation, with repeats removed, used later to
      // spot the device the command adds.
      List<Device> oldDevices = configuratorCore.SolutionGraph.GetIdentifiables<Device>().Distinct().ToList();

      var createDeviceCommand = new CreateDeviceWithSingleArticleCommand();
      // Without a network the power supply is created unconnected; with one, the network id is
      // passed as an article property so the new device is joined to that network.
      if (null != network)
      {
        // add network connection
        createDeviceCommand.ArticleProperties.Add("ConnectWithDc24VoltNetwork", network.Id);
      }

      createDeviceCommand.ArticleMlfb = "6EP1XXX-XXXXX";

      createDeviceCommand.DeviceProperties.Add("CreatedByDc24VoltConfigurator", true);
      createDeviceCommand.Target = configuratorCore.SelectedProjects.FirstOrDefault();
      createDeviceCommand.DeviceType = Dc24VoltNetworkHelper.GetDeviceType("PowerSupply").Name;

      createDeviceCommand.Execute(null);

      // The first device missing from the earlier snapshot counts as the created one; if the
      // command added nothing this is null and the old selection is kept.
      Device createdDevice =
        configuratorCore.SolutionGraph.GetIdentifiables<Device>().Distinct().ToList().FirstOrDefault(
          newDevice => !oldDevices.Contains(newDevice));

      if (null != createdDevice)
      {
        objectsToSelect.Clear();
        objectsToSelect.Add(createdDevice);
      }

      configuratorCore.NavigateBack(objectsToSelect, "Dc24VoltConfigurator");
    }

    public static string CreatePowerSupplyNameWithDeviceType(ConfiguratorCore configuratorCore, Device device)
    {
      return device.Name + " (" + configuratorCore.GetDeviceTypeIdTextShort(device) + ")";
    }

    public static Network GetDc24VoltNetwork(ConfiguratorCore configuratorCore, Article article)
    {
      return
        configuratorCore.SolutionGraph.GetNetworks(article)
          .FirstOrDefault(network => network.NetworkType == "Dc24Volt");
    }

    public static bool HasPowerSupply(ConfiguratorCore configuratorCore, NetworkInterface networkInterface)
    {
      Network network = configuratorCore.SolutionGraph.GetNetwork(networkInterface);
      Article article = NetworkHelper.GetArticleForNetworkInterface(configuratorCore.SolutionGraph, networkInterface);

      // True if the device that owns this interface is itself a power supply, or if the
      // interface's network has one; a null network gives false in the overload below.
      return Dc24VoltNetworkHelper.IsPowerSupply(configuratorCore.SolutionGraph.GetDevice(article)) || HasPowerSupply(configuratorCore, network);
    }

    public static bool HasPowerSupply(ConfiguratorCore configuratorCore, Network network)
    {
      if (null == network)
      {
        return false;
      }

      return null != Dc24VoltNetworkHelper.GetPowerSupply(network);
    }
  }
}
