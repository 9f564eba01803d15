/*
 * Carries the figures for one module row: article number, connection type, module count, target
 * and actual input, output and mixed signal counts, and a temperature flag, all mutable through
 * public setters. The Is… properties classify the row only by exact, case-sensitive comparison of
 * ModuleType with fixed text keys, so a null or unknown type makes every flag false. The flags
 * build on each other: IsInput, IsOutput, IsAnalogModule and IsSignalModule combine the four base
 * checks, so a combined input/output key counts as both input and output. Communication and
 * technology types are not signal modules, and IsFailsafe covers only the two failsafe digital
 * keys.
 */
namespace Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects
{
	/// <summary>
	/// Defines a value object with information that represents count of specific module type.
	/// </summary>
	internal class ModuleRowData
	{
		/// <summary>
		/// Used to store count of input signals available on used module.
		/// </summary>
		public int ActualSignalCountInput { get; set; }

		/// <summary>
		/// Used to store count of output signals available on used module.
		/// </summary>
		public int ActualSignalCountOutput { get; set; }

		/// <summary>
		/// Used to store count of mixed signals available on used module.
		/// </summary>
		public int ActualMixedSignalCount { get; set; }

		/// <summary>
		/// Type of the connection.
		/// </summary>
		public string ConnectionType { get; set; }

		/// <summary>
		/// Gets a value indicating whether this module is analog input module.
		/// </summary>
		public bool IsAnalogInput { get { return ((ModuleType == "PlantConfigurator.ModuleTypes.AnalogInput") || (ModuleType == "PlantConfigurator.ModuleTypes.AnalogInputOutput")); } }

		/// <summary>
		/// Gets a value indicating whether this module is analog module.
		/// </summary>
		public bool IsAnalogModule { get { return (IsAnalogInput || IsAnalogOutput); } }

		/// <summary>
		/// Gets a value indicating whether this module is analog output module.
		/// </summary>
		public bool IsAnalogOutput { get { return ((ModuleType == "PlantConfigurator.ModuleTypes.AnalogOutput") || (ModuleType == "PlantConfigurator.ModuleTypes.AnalogInputOutput")); } }

		/// <summary>
		/// Gets a value indicating whether this module is communication module.
		/// </summary>
		public bool IsCommunication { get { return (ModuleType == "PlantConfigurator.ModuleTypes.Communication"); } }

		/// <summary>
		/// Gets a value indicating whether this module is digital input module.
		/// </summary>
		public bool IsDigitalInput
		{
			get
			{
				// True for three keys: plain digital input, combined digital input/output and
				// failsafe digital input, so a failsafe digital input row is IsInput,
				// IsSignalModule and IsFailsafe at once, while a failsafe digital output row is
				// false here.
				return ((ModuleType == "PlantConfigurator.ModuleTypes.DigitalInput") || (ModuleType == "PlantConfigurator.ModuleTypes.DigitalInputOutput") || (ModuleType == "PlantConfigurator.ModuleTypes.FailsafeDigitalInput"));
			}
		}

		/// <summary>
		/// Gets a value indicating whether this module is digital output module.
		/// </summary>
		public bool IsDigitalOutput
		{
			get
			{
				// Mirrors IsDigitalInput for outputs; the DigitalInputOutput key makes both
				// digital flags true, so a row of that type is counted on both the input and the
				// output side by IsInput, IsOutput and IsSignalModule.
				return ((ModuleType == "PlantConfigurator.ModuleTypes.DigitalOutput") || (ModuleType == "PlantConfigurator.ModuleTypes.DigitalInputOutput") || (ModuleType == "PlantConfigurator.ModuleTypes.FailsafeDigitalOutput"));
			}
		}

		/// <summary>
		/// Gets a value indicating whether this module is failsafe module.
		/// </summary>
		public bool IsFailsafe { get { return ((ModuleType == "PlantConfigurator.ModuleTypes.FailsafeDigitalInput") || (ModuleType == "PlantConfigurator.ModuleTypes.FailsafeDigitalOutput")); } }

		/// <summary>
		/// Gets a value indicating whether this module is an input module.
		/// </summary>
		public bool IsInput { get { return (IsDigitalInput || IsAnalogInput); } }

		/// <summary>
		/// Gets a value indicating whether this module is output module.
		/// </summary>
		public bool IsOutput { get { return (IsDigitalOutput || IsAnalogOutput); } }

		/// <summary>
		/// Gets a value indicating whether this module is a signal module.
		/// </summary>
		public bool IsSignalModule { get { return IsAnalogInput || IsAnalogOutput || IsDigitalInput || IsDigitalOutput; } }

		/// <summary>
		/// Gets a value indicating whether this module is technology module.
		/// </summary>
		public bool IsTechnology { get { return (ModuleType == "PlantConfigurator.ModuleTypes.Technology"); } }

		/// <summary>
		/// Gets or sets the manufacturer's article number (canonical form).
		/// </summary>
		public string Mlfb { get; set; }

		/// <summary>
		/// Gets or sets the module count.
		/// </summary>
		public int ModuleCount { get; set; }

		/// <summary>
		/// Gets or sets the type of module.
		/// </summary>
		public string ModuleType { get; set; }

		/// <summary>
		/// Gets or sets the target input signal count.
		/// </summary>
		public int TargetSignalCountInput { get; set; }

		/// <summary>
		/// Gets or sets the target output signal count.
		/// </summary>
		public int TargetSignalCountOutput { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether target temperature was explicitly selected.
		/// </summary>
		public bool Temperature { get; set; }
	}
}
