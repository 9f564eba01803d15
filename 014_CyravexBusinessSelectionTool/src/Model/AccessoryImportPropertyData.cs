using System.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Model
{
	/// <summary>
	/// Model for accessory import
	/// </summary>
	public class AccessoryImportPropertyData
	{
		/// <summary>
		/// Create an instance of AccessoryImportPropertyData
		/// </summary>
		/// <param name="moduleType">module type name as string</param>
		/// <param name="dictionary">dictionary of property names and values</param>
		public AccessoryImportPropertyData(string moduleType, Dictionary<string, string> dictionary)
		{
			// The dictionary is kept by reference, so the caller and this object share the same
			// entries.
			ModuleType = moduleType;
			Dictionary = dictionary;
		}

		/// <summary>
		/// Type of the module
		/// </summary>
		public string ModuleType { get; private set; }

		/// <summary>
		/// A Dictionary of property names and values
		/// </summary>
		public Dictionary<string, string> Dictionary { get; set; }

		/// <summary>
		/// Property-Data constants for all module types
		/// </summary>
		public struct Properties
		{
			/// <summary>
			/// Property-Data constants for analog module types
			/// </summary>
			public struct AnalogModule
			{
				/// <summary>
				/// Name identifies the module group, while the nested Name values are property
				/// keys. "AuxTerminal" and "TemperatureCapture" appear in both groups, so look them
				/// up together with the module name.
				/// </summary>
				public const string Name = "AnalogModule";

				public struct AuxTerminal
				{
					public const string Name = "AuxTerminal";
					/// <summary>
					/// The two flags are fixed true and false values that stand for the property's
					/// meaning.
					/// </summary>
					public const bool HasAuxTerminal = true;
					public const bool HasNoAuxTerminal = false;
				}


				public struct TemperatureCapture
				{
					public const string Name = "TemperatureCapture";
					public const bool HasTemperatureCapture = true;
					public const bool HasNoTemperatureCapture = false;
				}
			}

			/// <summary>
			/// Property-Data constants for digital module types
			/// </summary>
			public struct DigitalModule
			{
				public const string Name = "DigitalModule";

				public struct AuxTerminal
				{
					public const string Name = "AuxTerminal";
					/// <summary>
					/// Same key as in the analog group, but these flags use Is/IsNot names instead
					/// of Has/HasNo.
					/// </summary>
					public const bool IsAuxTerminal = true;
					public const bool IsNotAuxTerminal = false;
				}


				public struct TemperatureCapture
				{
					public const string Name = "TemperatureCapture";
					/// <summary>
					/// Only the false value is defined for digital modules, unlike the analog
					/// group.
					/// </summary>
					public const bool HasNoTemperatureCapture = false;
				}
			}
		}
	}
}
