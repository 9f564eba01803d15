/*
 * Maps a device type's name to the calculation object that handles it. There are two lookups, one
 * for details calculation and one for value calculation, plus a 24 V DC service that needs no
 * device type. Each request builds a fresh service around the given product service, so nothing is
 * shared or cached between calls. Both lookups match the name exactly and case-sensitively, and
 * throw CalculationServiceException for names they don't list. Most names map to the same class in
 * both lookups, so those classes serve as both ICalculationDetailsService and ICalculationService,
 * but the two name lists are not identical.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Business.Calculation.Controller;
using Cyravex.SelectionTool.Business.Calculation.IndustrialCommunication;
using Cyravex.SelectionTool.Business.Calculation.IndustrialControls;
using Cyravex.SelectionTool.Business.Calculation.IoSystems;
using Cyravex.SelectionTool.Business.Calculation.Ipc;
using Cyravex.SelectionTool.Business.Calculation.Panel;
using Cyravex.SelectionTool.Business.Calculation.PowerDistribution;
using Cyravex.SelectionTool.Business.Calculation.PowerSupplies;
using Cyravex.SelectionTool.Business.Calculation.Switch;
using Cyravex.SelectionTool.Business.Calculation.UnknownDeviceType;

namespace Cyravex.SelectionTool.Business.Calculation
{
  public class CalculationServiceLocator : ICalculationServiceLocator
  {
    /// <summary>
    /// Chooses the service for a details calculation. Only deviceType.Name is read: a null
    /// deviceType fails on that read, while a null Name matches no case and reaches the default
    /// branch.
    /// </summary>
    public ICalculationDetailsService GetCalculationDetailsService(DeviceType deviceType, IProductService productService)
    {
      switch (deviceType.Name)
      {
        //Controller
        case "LOGO":
        // Stacked case labels share one body, so both LOGO names get the same Logo service, the
        // same pairing GetCalculationService uses.
        case "LOGO8":
          return new CalculationDetailsServiceLogo(productService);
        case "S7_1200":
          return new CalculationServiceS71200(productService);
        case "S7_1500":
          return new CalculationServiceS71500(productService);
        case "S7_400":
          return new CalculationServiceS7400(productService);
        case "S7_300":
          return new CalculationServiceS7300(productService);
        //IO-Systems
        case "ET200_AL":
          return new CalculationServiceEt200Al(productService);
        case "ET200_ISP":
          return new CalculationServiceEt200Isp(productService);
        case "ET200_M":
          return new CalculationServiceEt200M(productService);
        case "ET200_MP":
          return new CalculationServiceEt200Mp(productService);
        case "ET200_PRO":
          return new CalculationServiceEt200Pro(productService);
        case "ET200_S":
          return new CalculationServiceEt200S(productService);
        case "ET200_SP":
          return new CalculationServiceEt200Sp(productService);
        case "ET200_ECO":
          return new CalculationServiceEt200Eco(productService);
        case "ET200_ECOPN":
          return new CalculationServiceEt200EcoPn(productService);
        //Industrial Communication
        case "NetworkTransitions":
        case "OpticalLinkModules":
        case "AsInterface":
        case "IWLAN":
        case "IWLAN_DistanceCalculator":
        case "NetworkSecurity":
        case "RemoteNetworksDevice":
          // Seven communication type names share this service here, including
          // RemoteNetworksDevice; GetCalculationService accepts only six of them.
          return new CalculationServiceIndustrialCommunication(productService);

		    //Switch
        case "ScalanceX000":
        // ScalanceXB000 and ScalanceXC100 are listed in this lookup but not in
        // GetCalculationService, so they resolve for details only.
        case "ScalanceXB000":
        case "ScalanceX100":
        case "ScalanceXC100":
        case "ScalanceX200":
        case "ScalanceXC200":
        case "ScalanceXF200":
        case "ScalanceXP200":
        case "ScalanceXB200":
        case "ScalanceX300":
        case "ScalanceXR300":
        case "ScalanceXM400":
        case "ScalanceX500":
        case "ScalanceXR300WG":
        case "ScalanceXR100WG":
        case "CommunicationProcessorPc":
        case "CommunicationProcessorS7":
        case "CompactSwitchModule":
          return new CalculationServiceSwitch(productService);
        
		    //IPC
        case "PanelIpc277E":
        case "BoxIpc227E":
          return new CalculationServiceIpc(productService);

		    // Industrial Controls
        case "SimocodeProS":
        case "SimocodeProV":
        case "CMS1000":
        case "CMS2000":
        case "MS_M200D":
        case "SoftStarters":
          return new CalculationServiceIndustrialControls(productService);

		    //Panel
        case "BasicPanel":
        case "BasicPanel2nd":
        case "ComfortPanel":
        case "KeyPanel":
        case "MobilePanel":
        case "MobilePanel2nd":
          return new CalculationServicePanel(productService);


        case "UnknownDeviceType":
          // The placeholder type still gets a service, whose answers are empty or null values
          // rather than an exception.
          return new CalculationServiceUnknownDeviceType(productService);

			  //PowerSupplies
		    case "SitopCompact":
        case "LogoPower":
        case "SitopLite":
        case "SitopSmart":
        case "SitopModular":
        case "SitopSystem":
        case "SitopPsu8600":
          return new CalculationServicePowerSupplies(productService);

        //Power Distribution
        case "SentronPac":
          return new CalculationServiceSentronPac(productService);

        default:
          // Names are compared exactly, so "logo" or a name with a trailing space lands here.
          // Adding a device type means adding a case to every lookup that should support it.
          throw new CalculationServiceException("DetailsCalculation for " + deviceType.Name + " not possible!");
      }
    }

    /// <summary>
    /// Chooses the service for value calculations. It has the same contract as
    /// GetCalculationDetailsService but keeps its own name list.
    /// </summary>
    public ICalculationService GetCalculationService(DeviceType deviceType, IProductService productService)
    {
      switch (deviceType.Name)
      {
        //IO-Systems
        case "ET200_AL":
          return new CalculationServiceEt200Al(productService);
        case "ET200_ECO":
          return new CalculationServiceEt200Eco(productService);
        case "ET200_ECOPN":
          return new CalculationServiceEt200EcoPn(productService);
        case "ET200_ISP":
          return new CalculationServiceEt200Isp(productService);
        case "ET200_MP":
          return new CalculationServiceEt200Mp(productService);
        case "ET200_M":
          return new CalculationServiceEt200M(productService);
        case "ET200_PRO":
          return new CalculationServiceEt200Pro(productService);
        case "ET200_SP":
          return new CalculationServiceEt200Sp(productService);
        case "ET200_S":
          return new CalculationServiceEt200S(productService);
        //Controller
        case "S7_1200":
          return new CalculationServiceS71200(productService);
        case "S7_1500":
          return new CalculationServiceS71500(productService);
        case "S7_300":
          return new CalculationServiceS7300(productService);
        case "S7_400":
          return new CalculationServiceS7400(productService);
        case "LOGO":
        case "LOGO8":
          return new CalculationDetailsServiceLogo(productService);
        //Panel
        case "BasicPanel":
        case "BasicPanel2nd":
        case "ComfortPanel":
        case "KeyPanel":
        case "MobilePanel":
        case "MobilePanel2nd":
          return new CalculationServicePanel(productService);
        //Switch
        case "ScalanceX000":
        case "ScalanceX100":
        case "ScalanceX200":
        case "ScalanceXB200":
        case "ScalanceXC200":
        case "ScalanceXF200":
        case "ScalanceXP200":
        case "ScalanceX300":
        case "ScalanceXR300":
        case "ScalanceXM400":
        case "ScalanceX500":
        case "ScalanceXR300WG":
        case "ScalanceXR100WG":
        case "CommunicationProcessorPc":
        case "CommunicationProcessorS7":
        case "CompactSwitchModule":
          return new CalculationServiceSwitch(productService);
        //Ipc
        case "PanelIpc277E":
        case "BoxIpc227E":
          return new CalculationServiceIpc(productService);
        //Industrial Communication
        case "NetworkSecurity":
        case "NetworkTransitions":
        case "OpticalLinkModules":
        case "AsInterface":
        case "IWLAN":
        case "IWLAN_DistanceCalculator":
          return new CalculationServiceIndustrialCommunication(productService);
        // IndustrialControls 
        case "SimocodeProS":
        case "SimocodeProV":
        case "CMS1000":
        case "CMS2000":
        case "MS_M200D":
        case "SoftStarters":
          return new CalculationServiceIndustrialControls(productService);
        //HCS
        case "SIPLUS_HCS3200":
        // The SIPLUS_HCS names exist only in this lookup; asking for their details service throws.
        case "SIPLUS_HCS4200":
        case "SIPLUS_HCS4300":
          return new CalculationServiceHcs(productService);
        case "UnknownDeviceType":
          return new CalculationServiceUnknownDeviceType(productService);
        //PowerSupplies
		    case "SitopCompact":
        case "LogoPower":
		    case "SitopLite":
        case "SitopSmart":
        case "SitopModular":
        case "SitopSystem":
        case "SitopPsu8600":
          return new CalculationServicePowerSupplies(productService);

        //Power Distribution
        case "SentronPac":
          return new CalculationServiceSentronPac(productService);

        default:
          // Reached by names absent above, such as ScalanceXB000 or RemoteNetworksDevice, which
          // the details lookup does accept.
          throw new CalculationServiceException("Calculation for " + deviceType.Name + " not possible!");
      }
    }

    public IDc24VoltCalculationService GetDc24VoltCalculationService(IProductService productService)
    {
      // Needs no device type and cannot fail on a name; a new Dc24VoltCalculationService is built
      // on every call.
      return new Dc24VoltCalculationService(productService);
    }


  }

}
