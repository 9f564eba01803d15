/*
 * Picks the accessory calculator for a device type or the accessory type filter for an accessory
 * group id, using exact string matches and falling back to the shared Default class when nothing
 * matches. The product and group services the caller passes in go only to the implementations
 * whose constructors take them. Two static flags record whether the latest call to each method
 * fell back to Default. Every call overwrites its flag and all callers share it, so a flag only
 * tells about the most recent call of its own method.
 */
using System;
using Cyravex.Base.Prism.SelectionTool.Filters.Accessories.AccessoryType;
using Cyravex.Base.Prism.SelectionTool.Filters.Accessories.Calculator;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.Prism.SelectionTool.Filters.Accessories
{
    /// <summary>
    /// Only static members: the class keeps no per-instance state, and a new filter or calculator
    /// object is created on every call.
    /// </summary>
    public class Factory
    {
        /// <summary>
        /// Gets a value indicating whether the default calculator is being used.
        /// </summary>
        public static bool IsDefaultCalculator { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the default filter is being used.
        /// </summary>
        public static bool IsDefaultFilter { get; private set; }

        /// <summary>
        /// Gets the filter that calculates the pre-selected accessories for a given device.
        /// </summary>
        /// <param name="deviceType">The device type of the device to calculate the accessories for.</param>
        /// <returns>A calculator object for pre-selected accessories.</returns>
        public static IAccessoryCalculator GetAccessoriesCalculator(string deviceType, IProductService productService, IGroupService groupService)
        {
            // Both services are checked before the flag is reset, so a call that throws here
            // leaves IsDefaultCalculator holding the value from the previous call.
            if (productService == null)
            {
                throw new ArgumentNullException("productService");
            }
            if (groupService == null)
            {
                throw new ArgumentNullException("groupService");
            }

            // Set to false before the switch so that only the default branch below turns it back
            // on.
            IsDefaultCalculator = false;

            // The match is an exact, case-sensitive comparison, so "s7_400" or a null device type
            // falls through to the default branch.
            switch (deviceType)
            {
                // S7-1500 and ET200 MP devices share a single calculator type.
                case "S7_1500":
                case "ET200_MP":
                    return new S71500Et200Mp(groupService);
                // Only when the catalog mlfb belongs to a signal or function module group does
                // S7400 return a front connector from the "S7_400_SM_FrontConnector_TopConnect"
                // selection as a preset accessory.
                case "S7_400":
                    return new S7400(groupService);
                default:
                    // The Default calculator presets no accessory types and returns an empty list
                    // of preset accessories.
                    IsDefaultCalculator = true;
                    return new Default();
            }
        }

        /// <summary>
        /// Gets the filter for a accessory group to find the related accessory type.
        /// </summary>
        /// <param name="accessoryGroupId">The accessory group identifier.</param>
        /// <param name="productService">The product service.</param>
        /// <returns>A filter for accessory types.</returns>
        public static IAccessoryTypeFilter GetAccessoriesFilter(string accessoryGroupId, IProductService productService, IGroupService groupService)
        {
            // Cleared on every call, so after a matched group id IsDefaultFilter reads false even
            // if an earlier call had used the default.
            IsDefaultFilter = false;

            // Several group ids share one filter class, and the classes differ in which services
            // they need, from none up to both.
            switch (accessoryGroupId)
            {
                case "SIMOCODE_PRO_V_StromSpannungserfassungsmodul":
                case "SIMOCODE_PRO_CableSelection":
                    return new SimocodeCables(productService);
                case "ET200_PRO_PlugSet":
                    return new PlugsEt200Pro(productService);
                case "ET200_SP_AccessoryGroup_CPU_LWL":
                case "ET200_SP_AccessoryGroup_CPU":
                case "S7_1500_MicroMemoryCard":
                case "ET200_PRO_Terminalmodule_EM_17":
                    return new MemoryCardCpu(productService);
                case "ET200_AccessoryGroup_BaseUnit_15mm":
                case "ET200_AccessoryGroup_BaseUnit_20mm":
                case "ET200_AccessoryGroup_BaseUnit_Analog":
                case "ET200_AccessoryGroup_BaseUnit_Analog_Thermo":
                case "ET200_AccessoryGroup_BaseUnit_Digital":
                case "ET200_AccessoryGroup_BaseUnit_Digital_Relay":
                case "ET200_SP_AccessoryGroup_BaseUnit_C0_C1":
                case "ET200_SP_AccessoryGroup_BaseUnit_D0":
                case "ET200_AccessoryGroup_BaseUnit_Motorstarter":
                case "ET200_AccessoryGroup_BaseUnit_Failsafe_Motorstarter":
                case "ET200_AccessoryGroup_BaseUnit_30mm":
                    // BaseUnit is the only filter in the list before TerminalModuleEt200S that
                    // receives the group service as well as the product service.
                    return new BaseUnit(productService, groupService);
                case "ET200_ECOPN_Terminalmodule":
                    return new TerminalModuleEt200EcoPn();
                case "ET200_ISP_TerminalModul_EM":
                case "ET200_ISP_TerminalModul_IM":
                case "ET200_ISP_TerminalModul_PS24V":
                case "ET200_ISP_TerminalModul_PS230V":
                case "ET200_ISP_TerminalModul_RO":
                    return new TerminalModuleEt200Isp(productService);
                case "ET200S_Terminal_Electronic":
                case "ET200S_Terminal_Electronic_Additional":
                case "ET200S_Terminal_Electronic_Universal":
                case "ET200S_Terminal_Electronic_AiTc_Block":
                case "ET200S_Terminal_Electronic_UniversalAdditional_Siplus":
                case "ET200S_Terminal_Electronic_UniversalAdditional_Siplus_Block":
                case "ET200S_Terminal_Electronic_Block":
                case "ET200S_Terminal_Electronic_Siplus_Block":
                case "ET200S_Terminal_Electronic_UniversalAdditional":
                case "ET200S_Terminal_Electronic_UniversalAdditional_Block":
                case "ET200S_Terminal_Electronic_30mm":
                case "ET200S_Terminal_Electronic_30mm_Block":
                case "ET200S_Terminal_MotorstarterDirectFailsafe":
                case "ET200S_Terminal_MotorstarterDirectHighFeature":
                case "ET200S_Terminal_MotorstarterDirectStandard":
                case "ET200S_Terminal_MotorstarterReverseFailsafe":
                case "ET200S_Terminal_MotorstarterReverseHighFeature":
                case "ET200S_Terminal_MotorstarterReverseStandard":
                case "ET200S_Terminal_PowerMotorstarterF3_F4":
                    return new TerminalModuleEt200S(productService, groupService);
                case "ET200AL_AccessoryGroup_AnalogModules":
                case "ET200AL_AccessoryGroup_DigitalModules":
                case "ET200AL_AccessoryGroup_IoLinkMaster":
                    return new ModulesEt200Al();
                case "S71200_AccessoryGroup_MemoryCard_SignalBoard_SIPLUS":
                    return new CpusS71200();
                // Any other group id, null included, gets the Default filter, whose FilterItems
                // leaves the accessory type graph untouched.
                default:
                    IsDefaultFilter = true;
                    return new Default();
            }
        }
    }
}
