/*
 * Gives industrial-controls device rules a set of queries about what a device is built from.
 * Nearly every method asks SolutionProductHelper for the modules plugged into the device's racks,
 * or for its accessories, filtered by an article group. It then tests, counts or narrows the
 * result with ProductService group membership on each item's Mlfb. The classifying methods turn
 * those queries into enum values by checking groups in a fixed order, so the first match decides
 * when a device fits more than one case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Services;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.IndustrialControls
{
    public class IndustrialControlsBaseDeviceRule : BaseDeviceRule
    {
        /// <summary>
        /// Result of GetConnectivityType; Undefined means no base unit is in either bus group.
        /// </summary>
        public enum ConnectivityType
        {
            Profibus,
            Profinet,
            Undefined
        }
        public enum CurrentMeasuringConfigurationType
        {
            I,
            UI,
            UI2,
            UIE,
            None
        }
        public enum VoltageConfigurationType
        {
            Power24V,
            Power110220V,
            Mixed,
            None
        }

        /// <summary>
        /// Profibus is tested before Profinet, so base units covering both groups report Profibus;
        /// the module query is issued once per test.
        /// </summary>
        public ConnectivityType GetConnectivityType(Device device, ISolutionGraph deviceGraph)
        {
            if (SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "BaseUnit", deviceGraph, ProductService).Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Profibus")))
            {
                return ConnectivityType.Profibus;
            }
            if (SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "BaseUnit", deviceGraph, ProductService).Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Profinet")))
            {
                return ConnectivityType.Profinet;
            }
            return ConnectivityType.Undefined;
        }

        /// <summary>
        /// Returns the same modules whose presence makes GetCurrentMeasuringType report I.
        /// </summary>
        public IEnumerable<Module> GetCurrentMeasuringModules(Device device, ISolutionGraph deviceGraph)
        {
            return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "CurrentMeasuring", deviceGraph, ProductService);
        }

        public CurrentMeasuringConfigurationType GetCurrentMeasuringType(Device device, ISolutionGraph deviceGraph)
        {
            if (GetCurrentMeasuringModules(device, deviceGraph).Any())
            {
                return CurrentMeasuringConfigurationType.I;
            }

            var currentVoltageMeasuring = GetCurrentVoltageMeasuringModules(device, deviceGraph);
            if (!currentVoltageMeasuring.Any())
            {
                return CurrentMeasuringConfigurationType.None;
            }
            // The decoupler is looked up among the device's accessories, not among plugged
            // modules.
            if (SolutionProductHelper.GetAccessoryInDeviceByArticleGroup(device, "Decoupler", deviceGraph, ProductService).Any())
            {
                return CurrentMeasuringConfigurationType.UIE;
            }

            return GetCurrentVoltageMeasuringType(currentVoltageMeasuring);
        }

        /// <summary>
        /// Called only after the caller has found at least one module; a single member of
        /// CurrentVoltageMeasuring2 among them gives UI2, otherwise UI.
        /// </summary>
        private CurrentMeasuringConfigurationType GetCurrentVoltageMeasuringType(IEnumerable<Module> currentVoltageMeasuring)
        {
            if (!currentVoltageMeasuring.Any(item => ProductService.IsMemberOfArticleGroup(item.Mlfb, "CurrentVoltageMeasuring2")))
            {
                return CurrentMeasuringConfigurationType.UI;
            }
            return CurrentMeasuringConfigurationType.UI2;
        }

        /// <summary>
        /// Feeds GetCurrentMeasuringType, where an empty result means None unless a current
        /// measuring module was found first.
        /// </summary>
        public IEnumerable<Module> GetCurrentVoltageMeasuringModules(Device device, ISolutionGraph deviceGraph)
        {
            return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "CurrentVoltageMeasuring", deviceGraph, ProductService);
        }

        public IEnumerable<Article> GetDigitalModules(Device device, ISolutionGraph deviceGraph)
        {
            return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "DigitalModule", deviceGraph, ProductService);
        }

        /// <summary>
        /// Same digital module query as GetDigitalModules, narrowed to members of the Failsafe
        /// group.
        /// </summary>
        public IEnumerable<Article> GetFailsafeDigitalModules(Device device, ISolutionGraph deviceGraph)
        {
            return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "DigitalModule", deviceGraph, ProductService).Where(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Failsafe"));
        }

        public int GetNumberOfAnalogModules(Device device, ISolutionGraph deviceGraph)
        {
            return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "AnalogModule", deviceGraph, ProductService).Count();
        }

        public int GetNumberOfDigitalModules(Device device, ISolutionGraph deviceGraph)
        {
            return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "DigitalModule", deviceGraph, ProductService).Count();
        }

        public int GetNumberOfEarthFaultModules(Device device, ISolutionGraph deviceGraph)
        {
            return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "EarthFaultModule", deviceGraph, ProductService).Count();
        }

        /// <summary>
        /// Sums four separate counts, so base units, panels and measuring modules are not included,
        /// and a module in two of these groups counts twice. Example: 2 digital, 1 analog, 0
        /// earth-fault and 1 temperature module give 4.
        /// </summary>
        public int GetNumberOfModules(Device device, ISolutionGraph deviceGraph)
        {
            return GetNumberOfDigitalModules(device, deviceGraph) + GetNumberOfAnalogModules(device, deviceGraph) + GetNumberOfEarthFaultModules(device, deviceGraph) + GetNumberOfTemperatureModules(device, deviceGraph);
        }

        public int GetNumberOfTemperatureModules(Device device, ISolutionGraph deviceGraph)
        {
            return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "TemperatureModule", deviceGraph, ProductService).Count();
        }

        public VoltageConfigurationType GetVoltageConfiguration(Device device, ISolutionGraph deviceGraph)
        {
            // Materialized once so the emptiness check and both group tests reuse one query
            // result.
            var baseModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "BaseUnit", deviceGraph, ProductService).ToList();
            if (baseModules.Any())
            {
                // Power24V wins when base units fall in both groups; base units in neither group,
                // like no base units at all, give None.
                if (baseModules.Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Power24V")))
                {
                    return VoltageConfigurationType.Power24V;
                }
                if (baseModules.Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Power110220V")))
                {
                    return VoltageConfigurationType.Power110220V;
                }
            }
            return VoltageConfigurationType.None;
        }

        public bool HasAnalogModule(Device device, ISolutionGraph deviceGraph)
        {
            return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "AnalogModule", deviceGraph, ProductService).Any();
        }

        public bool HasBaseModule(Device device, ISolutionGraph deviceGraph)
        {
            return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "BaseUnit", deviceGraph, ProductService).Any();
        }

        public bool HasBistableModules(Device device, ISolutionGraph deviceGraph)
        {
            return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Bistabil", deviceGraph, ProductService).Any();
        }

        public bool HasCurrentMeasuringUnit(Device device, ISolutionGraph deviceGraph)
        {
            return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "CurrentMeasuring", deviceGraph, ProductService).Any() ||
                   SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "CurrentVoltageMeasuring", deviceGraph, ProductService).Any();
        }

        public bool HasDigitalModule(Device device, ISolutionGraph deviceGraph)
        {
            return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "DigitalModule", deviceGraph, ProductService).Any();
        }

        public bool HasEarthFaultModule(Device device, ISolutionGraph deviceGraph)
        {
            return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "EarthFaultModule", deviceGraph, ProductService).Any();
        }

        public bool HasFailsafeDigitalModule(Device device, ISolutionGraph deviceGraph)
        {
            return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "DigitalModule", deviceGraph, ProductService).Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Failsafe"));
        }

        public bool HasInitializationModuleSelected(Device device, ISolutionGraph deviceGraph)
        {
            // Checks accessories of the device rather than plugged modules, as HasYCableSelected
            // does.
            return SolutionProductHelper.GetAccessoryInDeviceByArticleGroup(device, "InitializationModule", deviceGraph, ProductService).Any();
        }

        public bool HasModbusRtuModule(Device device, ISolutionGraph deviceGraph)
        {
            return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "ModbusRtu", deviceGraph, ProductService).Any();
        }

        public bool HasNoDeratingBaseModule(Device device, ISolutionGraph deviceGraph)
        {
            // Returns on the first base unit whose NoDerating property reads as true; no base
            // units gives false. The cast throws InvalidCastException if ProductService does not
            // implement IBaseProductService.
            foreach (var module in SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "BaseUnit", deviceGraph, ProductService))
            {
                if (((IBaseProductService)ProductService).GetPropertyValueById(module.Mlfb, "NoDerating", false).AsBool())
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasNonFailsafeDigitalModule(Device device, ISolutionGraph deviceGraph)
        {
            // Not the negation of HasFailsafeDigitalModule: with one failsafe and one standard
            // digital module both return true, and with no digital modules both return false.
            return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "DigitalModule", deviceGraph, ProductService).Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Failsafe") == false);
        }

        public bool HasPanelWithDisplay(Device device, ISolutionGraph deviceGraph)
        {
            // Like HasPanelWithoutDisplay, this asks whether any panel qualifies, so two panels,
            // one with and one without a display, make both true, and no panel makes both false.
            return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Panel", deviceGraph, ProductService).ToList().Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Display"));
        }

        public bool HasPanelWithoutDisplay(Device device, ISolutionGraph deviceGraph)
        {
            return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Panel", deviceGraph, ProductService).ToList().Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Display") == false);
        }

        public bool HasProfisafeDigitalModule(Device device, ISolutionGraph deviceGraph)
        {
            // Restricted to digital modules in the Profisafe group, while HasProfisafeModules
            // counts any plugged module in that group regardless of type.
            return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "DigitalModule", deviceGraph, ProductService).Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Profisafe"));
        }

        public bool HasProfisafeModules(Device device, ISolutionGraph deviceGraph)
        {
            return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Profisafe", deviceGraph, ProductService).Any();
        }

        public bool HasTemperatureModule(Device device, ISolutionGraph deviceGraph)
        {
            return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "TemperatureModule", deviceGraph, ProductService).Any();
        }

        public bool HasYCableSelected(Device device, ISolutionGraph deviceGraph)
        {
            // Searches the device's accessories, not rack modules.
            return SolutionProductHelper.GetAccessoryInDeviceByArticleGroup(device, "YCable", deviceGraph, ProductService).Any();
        }
    }
}
