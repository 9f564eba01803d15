/*
 * Configurator state for the Dc24Volt configurator type at international placement, limiting
 * networks to the Dc24Volt types and choosing view models and popups per device. Devices whose
 * family is named PowerSupplies get power-supply property view models and a power-supply popup.
 * All other devices get the general Dc24Volt views, and they open an infeed settings popup only
 * when the calculation service supports detailed calculation for them.
 */
using System.Collections.Generic;
using GlobalConstants = Cyravex.Base.SelectionTool.GlobalConstants;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation;
using Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Popups;
using Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Properties;
using Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.Configurator;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.ViewModels;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Core
{
  internal class Dc24VoltConfiguratorState : ConfiguratorCoreState
  {
    public Dc24VoltConfiguratorState() : base(ConfiguratorTypes.Dc24Volt, GlobalConstants.PlacementLocations.International)
    {
    }

    protected override IEnumerable<string> SupportedNetworkTypes
    {
      get { return NetworkTypes.Dc24VoltTypes; }
    }

    public override InformationBaseViewModel CreateDevicePropertiesViewModel(ConfiguratorCore configuratorCore, Device device)
    {
      if (this.IsPowerSupply(device))
      {
        return new PowerSupplyPropertiesViewModel(configuratorCore, device);
      }
      else
      {
        return new Dc24VoltDevicePropertiesViewModel(configuratorCore, device);
      }
    }

    public override InformationBaseViewModel CreateNetworkInterfacePropertiesViewModel(
      ConfiguratorCore configuratorCore, NetworkInterface networkInterface)
    {
      return new Dc24VoltNetworkInterfacePropertiesViewModel(configuratorCore, networkInterface);
    }

    public override InformationBaseViewModel CreateNetworkPropertiesViewModel(ConfiguratorCore configuratorCore, Network network)
    {
      return new Dc24VoltNetworkPropertiesViewModel(configuratorCore, network);
    }

    public override bool GetConnectionStatus(NetworkInterfaceViewModel networkInterfaceViewModel)
    {
      // An interface counts as connected only when it has a Dc24Volt connection bound to a
      // network; a missing connection gives false through the null-conditional.
      return networkInterfaceViewModel.Dc24VoltConnection?.Network != null;
    }

    public override NetworkPlacement GetNetworkProperties(Device device)
    {
      // The device's Dc24Volt placement properties serve as its network properties in this state.
      return device.Dc24VoltProperties;
    }

    private bool IsPowerSupply(Device device)
    {
      // Looks up the family from the device type id on every call and compares the name exactly,
      // case included.
      return ProductService.GetDeviceFamily(device.DeviceTypeId).Name == "PowerSupplies";
    }
    
    public override void OpenConfigurator(ConfiguratorCore core, Device device)
    {
      if (this.IsPowerSupply(device))
      {
        ConfiguratorLayoutHelper.RaiseOpenInfoPopup(new PowerSupplyPopupViewModel(core, device));
      }
      else if (core.Dc24VoltCalculationService.SupportsDetailedCalculation(device))
      {
        ConfiguratorLayoutHelper.RaiseOpenInfoPopup(new InfeedSettingsPopupViewModel(core, device));
      }
    }
  }
}
