/*
 * Builds dotted text ids at compile time. Each group has a Self constant, and its members append a
 * suffix to it, so a nested group extends its parent's id. Because every value is a const
 * concatenation, changing one Self changes every id built from it in a single place. Inside a
 * nested struct, an unqualified Self binds to that struct's own Self. Nested groups therefore name
 * CpuSettings.Self or DeviceSettings.Self explicitly to reach the parent prefix.
 */
namespace Cyravex.Business.SelectionTool.Model
{
	public struct TextIds
	{
		public struct CpuSettings
		{
			public const string Self = "CpuSettings";
			/// <summary>
			/// Counter sits directly in CpuSettings, so Self here is the outer one and Counter is
			/// "CpuSettings.Counter".
			/// </summary>
			public const string Counter = Self + ".Counter";

			public struct CpuCount
			{
				/// <summary>
				/// CpuCount.Self is "CpuSettings.CpuCount". The unqualified Self in Count then
				/// means this inner constant, which gives "CpuSettings.CpuCount.Count".
				/// </summary>
				public const string Self = CpuSettings.Self + ".CpuCount";
				public const string Count = Self + ".Count";
			}

			public struct Failsafe
			{
				public const string Self = CpuSettings.Self + ".Failsafe";
				/// <summary>
				/// The suffix repeats the group segment, so FailsafeValue is
				/// "CpuSettings.Failsafe.Failsafe".
				/// </summary>
				public const string FailsafeValue = Self + ".Failsafe";
			}

			public struct HighlyAvailable
			{
				/// <summary>
				/// The id segment is HighlyAvailableCpu rather than the struct name. Self is
				/// "CpuSettings.HighlyAvailableCpu", and HighlyAvailableValue is
				/// "CpuSettings.HighlyAvailableCpu.HighlyAvailableCpu".
				/// </summary>
				public const string Self = CpuSettings.Self + ".HighlyAvailableCpu";
				public const string HighlyAvailableValue = Self + ".HighlyAvailableCpu";
			}
		}

		public struct DeviceSettings
		{
			public const string Self = "DeviceSettings";
			/// <summary>
			/// These three sit directly under DeviceSettings; for example, Profinet is
			/// "DeviceSettings.Profinet".
			/// </summary>
			public const string AsInterface = Self + ".AsInterface";
			public const string Profibus = Self + ".Profibus";
			public const string Profinet = Self + ".Profinet";

			public struct ConnectionTechnology
			{
				/// <summary>
				/// Each technology id has three segments; for example, PushIn becomes
				/// "DeviceSettings.ConnectionTechnology.PushIn".
				/// </summary>
				public const string Self = DeviceSettings.Self + ".ConnectionTechnology";
				public const string Screw = Self + ".Screw";
				public const string Flute = Self + ".Flute";
				public const string Crimp = Self + ".Crimp";
				public const string PushIn = Self + ".PushIn";
			}

			public struct ExtensionRack
			{
				public const string Self = DeviceSettings.Self + ".ExtensionRack";
				public const string Distance = Self + ".Distance";
			}

			public struct ExternalPowerSupply
			{
				public const string Self = DeviceSettings.Self + ".ExternalPowerSupply";
				/// <summary>
				/// The id suffix starts with a digit, which a C# member name cannot, so V24 holds
				/// "DeviceSettings.ExternalPowerSupply.24V".
				/// </summary>
				public const string V24 = Self + ".24V";
				public const string V230 = Self + ".230V";
			}

			public struct Installation
			{
				public const string Self = DeviceSettings.Self + ".Installation";
				public const string Horizontal = Self + ".Horizontal";
				public const string Vertical = Self + ".Vertical";
			}

			public struct Step7TiaPortal
			{
				public const string Self = DeviceSettings.Self + ".Step7TiaPortal";
				public const string Step7Classic = Self + ".Step7Classic";
				public const string Step7Tia = Self + ".Step7Tia";
			}

			public struct Temperature
			{
				public const string Self = DeviceSettings.Self + ".Temperature";
				/// <summary>
				/// These give "DeviceSettings.Temperature.Maximum" and
				/// "DeviceSettings.Temperature.Minimum". TemperatureExtended below is a sibling
				/// segment, not nested under Temperature.
				/// </summary>
				public const string Maximum = Self + ".Maximum";
				public const string Minimum = Self + ".Minimum";
			}

			public struct TemperatureExtended
			{
				public const string Self = DeviceSettings.Self + ".TemperatureExtended";
				public const string Siplus = Self + ".Siplus";
				public const string Standard = Self + ".Standard";
			}
		}

		public struct InputOutput
		{
			public const string Self = "InputOutput";
			/// <summary>
			/// VoltageType is "InputOutput.VoltageType".
			/// </summary>
			public const string VoltageType = Self + ".VoltageType";
			public struct InputAnalog
			{
				public const string Self = "Input.Analog";
				public const string Count = InputOutput.Self + ".Count";
				public const string Failsafe = InputOutput.Self + ".Failsafe";
				public const string InputSize = InputOutput.Self + ".InputSize";
				public const string Redundancy = InputOutput.Self + ".Redundancy";
				public const string Resolution = InputOutput.Self + ".Resolution";
			}
			
			public struct InputDigital
			{
				public const string Self = "Input.Digital";
				public const string Count = InputOutput.Self + ".Count";
				public const string Failsafe = InputOutput.Self + ".Failsafe";
				public const string PotentialGroupSize = InputOutput.Self + ".PotentialGroupSize";
				public const string Redundancy = InputOutput.Self + ".Redundancy";
			}
			
			public struct OutputAnalog
			{
				public const string Self = "Output.Analog";
				public const string Count = InputOutput.Self + ".Count";
				public const string Failsafe = InputOutput.Self + ".Failsafe";
				public const string InputDelay = InputOutput.Self + ".InputDelay";
				public const string Redundancy = InputOutput.Self + ".Redundancy";
				public const string Resolution = InputOutput.Self + ".Resolution";
			}
			
			public struct OutputDigital
			{
				public const string Self = "Output.Digital";
				public const string Count = InputOutput.Self + ".Count";
				public const string Failsafe = InputOutput.Self + ".Failsafe";
				public const string OutputCurrent = InputOutput.Self + ".OutputCurrent";
				public const string PotentialGroupSize = InputOutput.Self + ".PotentialGroupSize";
				public const string Redundancy = InputOutput.Self + ".Redundancy";
			}
		}
	}
}
