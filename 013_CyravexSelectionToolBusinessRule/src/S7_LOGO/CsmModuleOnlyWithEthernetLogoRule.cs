/*
 * Reports an error when a LOGO device holds a CPU and the module with the fixed order number
 * below, but the CPU has no Ethernet interface. OnDeviceSelected finds the CPU by its Cpu article
 * group, then finds the module by exact order number, then reads the CPU's network interfaces. On
 * a violation, FactLocator retracts the device and its graph. When gates the rule with base.When
 * and a LOGO device-type filter.
 */
using System.Linq;
using Cyravex.Rule;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using NetworkInterface = Cyravex.Business.SelectionTool.Model.Network.NetworkInterface;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO
{
    public class CsmModuleOnlyWithEthernetLogoRule : BaseDeviceRuleS7Logo
    {
        public CsmModuleOnlyWithEthernetLogoRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var modules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device);
            // Only the first Cpu-group module is used, and with none the check ends.
            var cpu = modules.FirstOrDefault(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Cpu"));

            if (cpu == null)
                return;

            Module csmLogo = modules.FirstOrDefault(module => module.Mlfb == "6GK7177-1MA20-0AA0");

            if (csmLogo == null)
            {
                return;
            }

            var networkInterfacesOfCpu = NetworkHelper.GetNetworkInterfaces(deviceGraph, cpu, NetworkHelper.ConnectionMode.All);

            // One Ethernet interface among those returned with ConnectionMode.All is enough to
            // accept the module.
            if (networkInterfacesOfCpu.Any(network => network.NetworkType == "Ethernet"))
            {
                return;
            }
        
            // InvolvedObjects lists the CPU's order number first, then the module's.
            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new object[] { cpu.Mlfb, csmLogo.Mlfb }
            });

            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "LOGO" == d.DeviceTypeId);
        }
    }
}
