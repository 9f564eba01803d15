using System.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Model
{
	/// <summary>
	/// Provides a central place for AccessoryGroupTypes. Use them to access matching Accessories in Configurators
	/// </summary>
	public struct AccessoryGroupTypes
	{
		/// <summary>
		/// Basis unit type for all ET200SP Busadapters of D0.
		/// </summary>
		public const string Et200AccessoryGroupBaseUnitD0 = "ET200_SP_AccessoryGroup_BaseUnit_D0";

		/// <summary>
		/// Basis unit type for all ET200SP Busadapters of C0 and C1.
		/// </summary>
		public const string Et200AccessoryGroupBaseUnitC0C1 = "ET200_SP_AccessoryGroup_BaseUnit_C0_C1";

		/// <summary>
		/// Basis unit type for analog ET200SP Busadapters
		/// </summary>
		public const string Et200AccessoryGroupBaseUnitAnalog = "ET200_AccessoryGroup_BaseUnit_Analog";

		/// <summary>
		/// Basis unit type for all ET200SP and AET200AL Busadapters of 15mm width.
		/// </summary>
		public const string Et200AccessoryGroupBaseUnit15Mm = "ET200_AccessoryGroup_BaseUnit_15mm";

		/// <summary>
		/// Basis unit type for all ET200SP Busadapters of 20mm width..
		/// </summary>
		public const string Et200AccessoryGroupBaseUnit20Mm = "ET200_AccessoryGroup_BaseUnit_20mm";

		/// <summary>
		/// Basis unit type for digital ET200SP Busadapters
		/// </summary>
		public const string Et200AccessoryGroupBaseUnitDigital = "ET200_AccessoryGroup_BaseUnit_Digital";

		/// <summary>
		/// Basis unit type for digital ET200SP Busadapters
		/// </summary>
		public const string Et200AccessoryGroupBaseUnitDigitalRelay = "ET200_AccessoryGroup_BaseUnit_Digital_Relay";

		/// <summary>
		/// Group type for analog ET200AL modules.
		/// </summary>
		public const string Et200AlAccessoryGroupAnalog = "ET200AL_AccessoryGroup_AnalogModules";

		/// <summary>
		/// Group type for digital ET200AL modules.
		/// </summary>
		public const string Et200AlAccessoryGroupDigital = "ET200AL_AccessoryGroup_DigitalModules";

		/// <summary>
		/// Group type for ET200AL IO link master
		/// </summary>
		public const string Et200AlAccessoryGroupIoLinkMaster = "ET200AL_AccessoryGroup_IoLinkMaster";

		/// <summary>
		/// Terminal module electronic type for ET200ISP value EM
		/// </summary>
		public const string Et200IspTerminalModulEm = "ET200_ISP_TerminalModul_EM";

		/// <summary>
		/// Terminal module electronic type for ET200ISP value IM
		/// </summary>
		public const string Et200IspTerminalModulIm = "ET200_ISP_TerminalModul_IM";

		/// <summary>
		/// Terminal module electronic type for ET200ISP value PS230V
		/// </summary>
		public const string Et200IspTerminalModulPs230V = "ET200_ISP_TerminalModul_PS230V";

		/// <summary>
		/// Terminal module electronic type for ET200ISP value PS24V
		/// </summary>
		public const string Et200IspTerminalModulPs24V = "ET200_ISP_TerminalModul_PS24V";

		/// <summary>
		/// Terminal module electronic type for ET200ISP value RO
		/// </summary>
		public const string Et200IspTerminalModulRo = "ET200_ISP_TerminalModul_RO";

		/// <summary>
		/// Group type for ET200 motor starter base units
		/// </summary>
		public const string Et200AccessoryGroupBaseUnitMotorstarter = "ET200_AccessoryGroup_BaseUnit_Motorstarter";

		/// <summary>
		/// Group type for ET200 motor starter base units
		/// </summary>
		public const string Et200AccessoryGroupBaseUnitFailSafeMotorstarter = "ET200_AccessoryGroup_BaseUnit_Failsafe_Motorstarter";

		/// <summary>
		/// Base unit type for all ET200SP Busadapters of 30mm width..
		/// </summary>
		public const string Et200AccessoryGroupBaseUnit30Mm = "ET200_AccessoryGroup_BaseUnit_30mm";


		/// <summary>
		/// Basis unit type for analog ET200SP Busadapters of thermoelement module type.
		/// </summary>
		public const string Et200AccessoryGroupBaseUnitAnalogThermo = "ET200_AccessoryGroup_BaseUnit_Analog_Thermo";

		/// <summary>
		/// Group type for Et200Pro PlugSets.
		/// </summary>
		public const string Et200ProPlugSet = "ET200_PRO_PlugSet";

		/// <summary>
		/// Sub type for Et200S electronic.
		/// </summary>
		public const string Et200STerminalElectronic = "ET200S_Terminal_Electronic";

		/// <summary>
		/// Sub type for Et200S electronic with 30mm width.
		/// </summary>
		public const string Et200STerminalElectronic30Mm = "ET200S_Terminal_Electronic_30mm";

		/// <summary>
		/// Sub type for Et200S electronic with 30mm width format.
		/// </summary>
		public const string Et200STerminalElectronic30MmBlock = "ET200S_Terminal_Electronic_30mm_Block";

		/// <summary>
		/// Sub type for Et200S (SIPLUS) electronic with 30mm width format.
		/// </summary>
		public const string Et200STerminalElectronic30MmSiplusBlock = "ET200S_Terminal_Electronic_30mm_Siplus_Block";

		/// <summary>
		/// Sub type for Et200S additional modules
		/// </summary>
		public const string Et200STerminalElectronicAdditional = "ET200S_Terminal_Electronic_Additional";

		/// <summary>
		/// Sub type for Et200S electronic with AiTc Format.
		/// </summary>
		public const string Et200STerminalElectronicAiTcBlock = "ET200S_Terminal_Electronic_AiTc_Block";

		/// <summary>
		/// Sub type for Et200S electronic with block format.
		/// </summary>
		public const string Et200STerminalElectronicBlock = "ET200S_Terminal_Electronic_Block";

		/// <summary>
		/// Sub type for Et200S electronic (SIPLUS) with block format.
		/// </summary>
		public const string Et200STerminalElectronicSiplusBlock = "ET200S_Terminal_Electronic_Siplus_Block";

		/// <summary>
		/// Sub type for Et200S (SIPLUS) universal
		/// </summary>
		public const string Et200STerminalElectronicUniversal = "ET200S_Terminal_Electronic_Universal";

		/// <summary>
		/// Sub type for Et200S electronic additional modules
		/// </summary>
		public const string Et200STerminalElectronicUniversalAdditional = "ET200S_Terminal_Electronic_UniversalAdditional";

		/// <summary>
		/// Sub type for Et200S block- modules
		/// </summary>
		public const string Et200STerminalElectronicUniversalAdditionalBlock = "ET200S_Terminal_Electronic_UniversalAdditional_Block";

		/// <summary>
		/// Sub type for Et200S SIPLUS - block - modules
		/// </summary>
		public const string Et200STerminalElectronicUniversalAdditionalSiplus = "ET200S_Terminal_Electronic_UniversalAdditional_Siplus";

		/// <summary>
		/// Sub type for Et200S SIPLUS - block - modules
		/// </summary>
		public const string Et200STerminalElectronicUniversalAdditionalSiplusBlock = "ET200S_Terminal_Electronic_UniversalAdditional_Siplus_Block";

		/// <summary>
		/// Sub type for Et200S (SIPLUS) power electronic.
		/// </summary>
		public const string Et200STerminalPowerElectronic = "ET200S_Terminal_PowerElectronic";

		/// <summary>
		/// Sub type for Et200S (SIPLUS) power electronic Profisafe.
		/// </summary>
		public const string Et200STerminalPowerElectronicProfisafe = "ET200S_Terminal_PowerElectronicProfisafe";

		/// <summary>
		/// Sub type for Et200S (SIPLUS) powerelectronic.
		/// </summary>
		public const string Et200STerminalPowerElectronicSiplus = "ET200S_Terminal_PowerElectronicSiplus";

		/// <summary>
		/// Sub type for Et200S motor starter direct start Failsave
		/// </summary>
		public const string Et200STerminalMotorstarterDirectFailsafe = "ET200S_Terminal_MotorstarterDirectFailsafe";

		/// <summary>
		/// Sub type for Et200S motor starter direct start high feature
		/// </summary>
		public const string Et200STerminalMotorstarterDirectHighFeature = "ET200S_Terminal_MotorstarterDirectHighFeature";

		/// <summary>
		/// Sub type for Et200S motor starter direct start standard
		/// </summary>
		public const string Et200STerminalMotorstarterDirectStandard = "ET200S_Terminal_MotorstarterDirectStandard";

		/// <summary>
		/// Sub type for Et200S motor starter reverse start Failsave
		/// </summary>
		public const string Et200STerminalMotorstarterReverseFailsafe = "ET200S_Terminal_MotorstarterReverseFailsafe";

		/// <summary>
		/// Sub type for Et200S motor starter reverse start high feature
		/// </summary>
		public const string Et200STerminalMotorstarterReverseHighFeature = "ET200S_Terminal_MotorstarterReverseHighFeature";

		/// <summary>
		/// Sub type for Et200S motor starter reverse start standard
		/// </summary>
		public const string Et200STerminalMotorstarterReverseStandard = "ET200S_Terminal_MotorstarterReverseStandard";

		/// <summary>
		/// Sub type for Et200S power motor starter for F3 and F4
		/// </summary>
		public const string Et200STerminalPowerMotorstarterF3F4 = "ET200S_Terminal_PowerMotorstarterF3_F4";

		/// <summary>
		/// Group Type for ET200 S71500 FrontConnector
		/// </summary>
		public const string Et200MpS71500FrontConnector = "ET200_MP_S7_1500_FrontConnector";

		/// <summary>
		/// Yields seven types in a fixed order, starting a new sequence on each enumeration. The
		/// 50-pole combinations and the 8-channel analog type are not part of it.
		/// </summary>
		public static IEnumerable<string> Et200MpS71500FrontConnectors
		{
			get
			{
				// These constants are declared below; since they are const, the order of
				// declaration does not matter.
				yield return Et200MpS71500FrontConnectorTopConnectInput20;
				yield return Et200MpS71500FrontConnectorTopConnectInputNoLed20;
				yield return Et200MpS71500FrontConnectorTopConnectInput40;
				yield return Et200MpS71500FrontConnectorTopConnectOutput;
				yield return Et200MpS71500FrontConnectorTopConnectOutput20;
				yield return Et200MpS71500FrontConnectorTopConnectOutput40;
				yield return Et200MpS71500FrontConnectorTopConnectAnalog;
			}
		}

		/// <summary>
		/// Type for ET200 S71500 TopConnect FrontConnector Input Modules (20 Pole) 
		/// </summary>
		public const string Et200MpS71500FrontConnectorTopConnectInput20 = "ET200_MP_S7_1500_FrontConnector_TopConnect_Input_20";

		/// <summary>
		/// Type for ET200 S71500 TopConnect FrontConnector Input Modules (20 Pole) combined with 
		/// adapter <see cref="Et200MpS71500FrontConnectorTopConnectInputNoLed20"/> for Motion control.
		/// </summary>
		public const string Et200MpS71500FrontConnectorTopConnectInput2050Pol = "ET200_MP_S7_1500_FrontConnector_TopConnect_Input_20_50Pol";

		/// <summary>
		/// Special kind of adapter <see cref="Et200MpS71500FrontConnectorTopConnectInput20"/> with restricted 
		/// signals for 50 pole Input modules for Motion control.
		/// </summary>
		public const string Et200MpS71500FrontConnectorTopConnectInputNoLed20 = "ET200_MP_S7_1500_FrontConnector_TopConnect_InputNoLed_20";

		/// <summary>
		/// Like every other value here, this string is compared as it is with the group types in
		/// the accessory data, so casing and underscores must match exactly.
		/// </summary>
		public const string Et200EcoPnTerminalmodule = "ET200_ECOPN_Terminalmodule";


		/// <summary>
		/// Type for ET200 S71500 TopConnect FrontConnector Input Modules  (40 Pole) 
		/// </summary>
		public const string Et200MpS71500FrontConnectorTopConnectInput40 = "ET200_MP_S7_1500_FrontConnector_TopConnect_Input_40";

		/// <summary>
		/// Type for ET200 S71500 TopConnect FrontConnector Input Modules (40 Pole) combined with 
		/// adapter <see cref="Et200MpS71500FrontConnectorTopConnectInputNoLed20"/> for Motion control.
		/// <seealso cref="Et200MpS71500FrontConnectorTopConnectInput20"/> for more information.
		/// </summary>
		public const string Et200MpS71500FrontConnectorTopConnectInput4050Pol = "ET200_MP_S7_1500_FrontConnector_TopConnect_Input_40_50Pol";

		/// <summary>
		/// Type for ET200 S71500 TopConnect FrontConnector Output Modules 
		/// </summary>
		public const string Et200MpS71500FrontConnectorTopConnectOutput = "ET200_MP_S7_1500_FrontConnector_TopConnect_Output";

		/// <summary>
		/// Type for ET200 S71500 TopConnect FrontConnector Output Modules (20 Pole)
		/// </summary>
		public const string Et200MpS71500FrontConnectorTopConnectOutput20 = "ET200_MP_S7_1500_FrontConnector_TopConnect_Output_20";

		/// <summary>
		/// Type for ET200 S71500 TopConnect FrontConnector Output Modules (20 Pole) combined with 
		/// adapter <see cref="Et200MpS71500FrontConnectorTopConnectInputNoLed20"/> for Motion control.
		/// <seealso cref="Et200MpS71500FrontConnectorTopConnectInput20"/> for more information.
		/// </summary>
		public const string Et200MpS71500FrontConnectorTopConnectOutput2050Pol = "ET200_MP_S7_1500_FrontConnector_TopConnect_Output_20_50Pol";

		/// <summary>
		/// Type for ET200 S71500 TopConnect FrontConnector Output Modules (40 Pole) 
		/// </summary>
		public const string Et200MpS71500FrontConnectorTopConnectOutput40 = "ET200_MP_S7_1500_FrontConnector_TopConnect_Output_40";

		/// <summary>
		/// Type for ET200 S71500 TopConnect FrontConnector Output Modules (40 Pole) combined with 
		/// adapter <see cref="Et200MpS71500FrontConnectorTopConnectInputNoLed20"/> for Motion control.
		/// <seealso cref="Et200MpS71500FrontConnectorTopConnectInput20"/> for more information.
		/// </summary>
		public const string Et200MpS71500FrontConnectorTopConnectOutput4050Pol = "ET200_MP_S7_1500_FrontConnector_TopConnect_Output_40_50Pol";

		/// <summary>
		/// Type for ET200 S71500 TopConnect FrontConnector Analog Modules (40 Pole) 
		/// </summary>
		public const string Et200MpS71500FrontConnectorTopConnectAnalog = "ET200_MP_S7_1500_FrontConnector_TopConnect_Analog";

		/// <summary>
		/// Type for ET200 S71500 TopConnect FrontConnector Analog Modules (20 Pole) combined with 
		/// adapter <see cref="Et200MpS71500FrontConnectorTopConnectInputNoLed20"/> for Motion control.
		/// <seealso cref="Et200MpS71500FrontConnectorTopConnectInput20"/> for more information.
		/// </summary>
		public const string Et200MpS71500FrontConnectorTopConnectAnalog2050Pol = "ET200_MP_S7_1500_FrontConnector_TopConnect_Analog_20_50Pol";

		/// <summary>
		/// Type for ET200 S71500 TopConnect FrontConnector Analog Modules (40 Pole) combined with 
		/// adapter <see cref="Et200MpS71500FrontConnectorTopConnectInputNoLed20"/> for Motion control.
		/// <seealso cref="Et200MpS71500FrontConnectorTopConnectInput20"/> for more information.
		/// </summary>
		public const string Et200MpS71500FrontConnectorTopConnectAnalog4050Pol = "ET200_MP_S7_1500_FrontConnector_TopConnect_Analog_40_50Pol";
		/// <summary>
		/// This name extends the 40-pole, 50-pole analog type with an 8-channel variant as a
		/// separate key. Matching a string does not select the other.
		/// </summary>
		public const string Et200MpS71500FrontConnectorTopConnectAnalog4050Pol8Channel = "ET200_MP_S7_1500_FrontConnector_TopConnect_Analog_40_50Pol_8Channel";

		/// <summary>
		/// This value starts with "S7_400" rather than "ET200" like the neighbouring front
		/// connectors, so a search by prefix would not find it with them.
		/// </summary>
		public const string S7400SmFrontConnectorTopConnect = "S7_400_SM_FrontConnector_TopConnect";

		/// <summary>
		/// Type for all Simocode Cable Selection modules.
		/// </summary>
		public const string SimocodeCableSelection = "SIMOCODE_PRO_CableSelection";

		/// <summary>
		/// Type for all Simocode Current Voltage Measuring modules.
		/// </summary>
		public const string SimocodeCurrentVoltageMeasuring = "SIMOCODE_PRO_V_StromSpannungserfassungsmodul";

		/// <summary>
		/// Type for S71200 memory card or signal board Siplus.
		/// </summary>
		public const string S71200AccessoryGroupMemoryCardSignalBoardSiplus = "S71200_AccessoryGroup_MemoryCard_SignalBoard_SIPLUS";

		/// <summary>
		/// The names here and on the next two constants carry no doc comment; use them only through
		/// the string value.
		/// </summary>
		public const string S71500MicroMemoryCard = "S7_1500_MicroMemoryCard";

		public const string Et200SpAccessoryGroupCpu = "ET200_SP_AccessoryGroup_CPU";

		/// <summary>
		/// This value differs from Et200SpAccessoryGroupCpu only by a suffix, so a prefix or
		/// contains check would match both.
		/// </summary>
		public const string Et200SpAccessoryGroupCpuLwl = "ET200_SP_AccessoryGroup_CPU_LWL";

		/// <summary>
		/// Group type for ET200Pro Terminalmodule EM 17.
		/// </summary>
		public const string Et200ProTerminalmoduleEm17 = "ET200_PRO_Terminalmodule_EM_17";
	}
}
