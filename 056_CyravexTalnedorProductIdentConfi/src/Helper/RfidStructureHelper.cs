namespace Cyravex.Talnedor.Product.IdentConfigurator.Helper
{
	using System.Collections.Generic;
	using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
	using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

	/// <summary>
	/// Looks up the RFID configurator options by page and option name. The names here must match
	/// the names the pages register, because a mismatch is not detected at compile time.
	/// </summary>
	internal static class RfidStructureHelper
	{
		/* Get the Composition of a page. */
		public static UserSelectionConfiguratorComposition GetPage(Graph.IGraph model, string pageName)
		{
			return UserSelectionStructureHelper.GetPage(model, pageName);
		}

		public static UserSelectionConfiguratorList GetAntennaAccessoryList(Graph.IGraph model)
		{
			// Accessory rows are lists, so several accessories can be selected for each antenna.
			return UserSelectionStructureHelper.GetListOnPage(model, "TransponderAndReaderPage", "AntennaAccessoryRows");
		}

		public static UserSelectionConfiguratorOptionalString GetAntennaCableOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "TransponderAndReaderPage", "AntennaCable");
		}

		public static UserSelectionConfiguratorOptionalString GetAntennaMlfbOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "TransponderAndReaderPage", "AntennaMlfb");
		}

		public static UserSelectionConfiguratorOptionalInt GetAntennaCountOption(Graph.IGraph model)
		{
			// The repairer adds the full key
			// "RfidConfigurator.TransponderAndReaderPage.AntennaCount" to old solutions that lack
			// it, so this page and option name must stay in line with that key.
			return UserSelectionStructureHelper.GetIntOnPage(model, "TransponderAndReaderPage", "AntennaCount");
		}

		/* Get the Option for the read distance. */
		public static UserSelectionConfiguratorOptionalInt GetReadDistanceOption(Graph.IGraph model)
		{
			// Read distance is taken from the properties page, while the minimum and maximum read
			// distance options come from the transponder and reader page.
			return UserSelectionStructureHelper.GetIntOnPage(model, "PropertiesPage", "ReadDistance");
		}

		public static UserSelectionConfiguratorList GetReaderAccessoryList(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetListOnPage(model, "TransponderAndReaderPage", "ReaderAccessoryRows");
		}

		public static UserSelectionConfiguratorList GetTransponderAccessoryList(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetListOnPage(model, "TransponderAndReaderPage", "TransponderAccessoryRows");
		}

		public static UserSelectionConfiguratorOptionalInt GetTransponderCountOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetIntOnPage(model, "TransponderAndReaderPage", "TransponderCount");
		}

		public static UserSelectionConfiguratorOptionalBool GetTransponderExZoneOption(Graph.IGraph model)
		{
			// The option name is "ExplosionZone" even though the method name says ExZone.
			return UserSelectionStructureHelper.GetBoolOnPage(model, "PropertiesPage", "ExplosionZone");
		}

		public static UserSelectionConfiguratorOptionalInt GetTransponderMemoryOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetIntOnPage(model, "PropertiesPage", "TransponderMemory");
		}

		public static UserSelectionConfiguratorOptionalInt GetReaderCountOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetIntOnPage(model, "TransponderAndReaderPage", "ReaderCount");
		}

		public static UserSelectionConfiguratorOptionalString GetReaderMlfbOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "TransponderAndReaderPage", "ReaderMlfb");
		}

		public static UserSelectionConfiguratorOptionalString GetTransponderMlfbOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "TransponderAndReaderPage", "TransponderMlfb");
		}

		public static UserSelectionConfiguratorOptionalString GetTransponderSizeOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "PropertiesPage", "TransponderSize");
		}

		public static UserSelectionConfiguratorOptionalString GetTransponderTemperatureOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "PropertiesPage", "TransponderTemperature");
		}

		public static UserSelectionConfiguratorOptionalString GetSystemOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "PropertiesPage", "System");
		}

		/* Get the Read/Write equipment handheld Reader option */
		public static UserSelectionConfiguratorOptionalString GetHandheldReaderMlfbOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "TransponderAndReaderPage", "HandheldReaderMlfb");
		}

		/* Get the Read/Write equipment handheld Reader count option */
		public static UserSelectionConfiguratorOptionalInt GetHandheldReaderCountOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetIntOnPage(model, "TransponderAndReaderPage", "HandheldReaderCount");
		}

		/* Get the Read/Write equipment handheld Reader Accessory Rows option */
		public static UserSelectionConfiguratorList GetHandheldReaderAccessoryList(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetListOnPage(model, "TransponderAndReaderPage", "HandheldReaderAccessoryRows");
		}

		/* Get the Read/Write equipment handheld Antenna Mlfb option */
		public static UserSelectionConfiguratorOptionalString GetHandheldAntennaMlfbOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "TransponderAndReaderPage", "HandheldAntennaMlfb");
		}

		/* Get the Read/Write equipment cable for the handheld Antenna Mlfb option */
		public static UserSelectionConfiguratorOptionalString GetHandheldAntennaCableList(Graph.IGraph model)
		{
			// This reads a string option, not a list, even though the name says CableList and the
			// option ends in Rows.
			return UserSelectionStructureHelper.GetStringOnPage(model, "TransponderAndReaderPage", "HandheldAntennaCableRows");
		}


		/* Get the Read/Write equipment handheld Spare Parts Rows option */
		public static UserSelectionConfiguratorList GetHandheldReaderSparePartList(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetListOnPage(model, "TransponderAndReaderPage", "HandheldReaderSparePartsRows");
		}
		/// <summary>
		/// Gets the optional <see cref="Cyravex.Tst.Base.UserSelection.Engine.Model.UserSelectionConfiguratorOptionalString"/> which describes whether or not 
		/// there is a conflict between the handheld reader and the transponders.
		/// </summary>
		/// <param name="model">The <see cref="Cyravex.Graph.IGraph"/> that contains the option and selection data</param>
		/// <returns><see cref="Cyravex.Tst.Base.UserSelection.Engine.Model.UserSelectionConfiguratorOptionalString"/> which contains the conflict information</returns>
		public static UserSelectionConfiguratorOptionalString GetHandheldReaderTransponderConflictOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "TransponderAndReaderPage", "HandheldReaderTransponderConflict");
		}

		/// <summary>
		///     <para>Get the ident transponder device option as <see cref="Cyravex.Tst.Base.UserSelection.Engine.Model.UserSelectionConfiguratorOptionalString" />.</para>
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public static UserSelectionConfiguratorOptionalString GetIdentTransponderDeviceOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "TransponderAndReaderPage", "IdentTransponderDevice");
		}

		/// <summary>
		///     <para>Get the maximum read distance of a device from the user selection in meter.</para>
		/// </summary>
		/// <param name="model"></param>
		/// <returns>
		///     The user selection in meters.
		/// </returns>
		public static UserSelectionConfiguratorOptionalInt GetMaxReadDistanceMeterOption(Graph.IGraph model)
		{
			// Meters and millimeters are stored as two separate int options.
			return UserSelectionStructureHelper.GetIntOnPage(model, "TransponderAndReaderPage", "MaxReadDistanceMeter");
		}

		/// <summary>
		///     <para>Get the maximum read distance of a device from the user selection in millimeter.</para>
		/// </summary>
		/// <param name="model"></param>
		/// <returns>
		///     The user selection in millimeters.
		/// </returns>
		public static UserSelectionConfiguratorOptionalInt GetMaxReadDistanceMillimeterOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetIntOnPage(model, "TransponderAndReaderPage", "MaxReadDistanceMillimeter");
		}

		/// <summary>
		///     <para>Get the option that tells whether the minimum read distance is in conflict.</para>
		/// </summary>
		/// <param name="model"></param>
		/// <returns>
		///     The user selection string.
		/// </returns>
		public static UserSelectionConfiguratorOptionalString GetMinReadDistanceConflictOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "TransponderAndReaderPage", "MinReadDistanceConflict");
		}

		/// <summary>
		///     <para>Get the minimum read distance of a device from the user selection in millimeters.</para>
		/// </summary>
		/// <param name="model"></param>
		/// <returns>
		///     The user selection in millimeters.
		/// </returns>
		public static UserSelectionConfiguratorOptionalInt GetMinReadDistanceMillimeterOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetIntOnPage(model, "TransponderAndReaderPage", "MinReadDistanceMillimeter");
		}

		public static UserSelectionConfiguratorOptionalBool GetMultitagModeOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetBoolOnPage(model, "PropertiesPage", "MultitagMode");
		}

		public static UserSelectionConfiguratorOptionalString GetOptionalAntennaMlfbOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "TransponderAndReaderPage", "OptionalAntennaMlfb");
		}

		/// <summary>
		///     Gets all relevant selections from the Transponder and Reader tab for the chosen handheld Reader
		/// </summary>
		public static IEnumerable<string> GetTransponderAndReaderOptionsForHandHeldReaders()
		{
			yield return "HandheldReaderMlfb";
			yield return "HandheldReaderCount";
			yield return "HandheldAntennaMlfb";
			yield return "HandheldAntennaCableRows";
			yield return "HandheldReaderAccessoryRows";
			yield return "HandheldReaderSparePartsRows";
			yield return "HandheldReaderTransponderConflict";
		}

		/// <summary>
		///     Gets all relevant selections from the Transponder and Reader tab for the chosen Reader
		/// </summary>
		public static IEnumerable<string> GetTransponderAndReaderOptionsForReaders()
		{
			yield return "ReaderMlfb";
			yield return "ReaderCount";
			yield return "ReaderAccessoryRows";
			yield return "AntennaMlfb";
			yield return "AntennaCount";
			yield return "OptionalAntennaMlfb";
			yield return "AntennaCable";
			yield return "AntennaAccessoryRows";
			yield return "IdentTransponderDevice";
		}

		/// <summary>
		///     Gets all relevant selections from the Transponder and Reader tab for the chosen Transponder
		/// </summary>
		public static IEnumerable<string> GetTransponderAndReaderOptionsForTransponder()
		{
			yield return "TransponderMlfb";
			yield return "TransponderCount";
			yield return "TransponderAccessoryRows";
		}
	}
}
