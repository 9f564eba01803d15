/*
 * Extension methods on Graph.IGraph that fetch single options of the code reader configuration by
 * a fixed pair of page name and option name. Every method hands that pair to one typed getter of
 * UserSelectionStructureHelper, and the getter chosen decides the return type: optional double,
 * string, bool or int, or a list. The methods hold no state and depend on no call order. The
 * string pairs are their only link to the structure. Four pages are addressed: SystemPage,
 * AccessoryPage, LightsAndFiltersPage and CameraAndLensPage.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.Helper
{
	using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
	using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

	/// <summary>
	/// Looks up the code reader configurator options by page and option name. The names here must
	/// match the names in <see cref="CodeReaderConfigurator.CodeReaderStructureNames"/>, which the pages
	/// are built from.
	/// </summary>
	internal static class CodeReaderStructureHelper
	{
		/// <summary>
		/// Double option of the system page; like every method here it returns whatever
		/// GetDoubleOnPage finds for this exact pair of strings.
		/// </summary>
		public static UserSelectionConfiguratorOptionalDouble GetBarcodeLineSizeOption(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetDoubleOnPage(model, "SystemPage", "BarcodeLineSize");
		}

		/// <summary>
		/// List options carry names ending in "Rows" and go through GetListOnPage, so they return a
		/// UserSelectionConfiguratorList rather than an optional value.
		/// </summary>
		public static UserSelectionConfiguratorList GetCableAccessoryList(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetListOnPage(model, "AccessoryPage", "CableRows");
		}

		/// <summary>
		/// The DMC point size and the verification point size are two separate double options on
		/// the same system page.
		/// </summary>
		public static UserSelectionConfiguratorOptionalDouble GetCodePointSizeDmcOption(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetDoubleOnPage(model, "SystemPage", "CodePointSizeDmc");
		}

		public static UserSelectionConfiguratorOptionalDouble GetCodePointSizeVerificationOption(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetDoubleOnPage(model, "SystemPage", "CodePointSizeVerification");
		}

		/// <summary>
		/// Code quality is one string option per identification kind (Barcode, Dmc, Text,
		/// Verification), all on the system page.
		/// </summary>
		public static UserSelectionConfiguratorOptionalString GetCodeQualityBarcodeOption(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "SystemPage", "CodeQualityBarcode");
		}

		public static UserSelectionConfiguratorOptionalString GetCodeQualityDmcOption(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "SystemPage", "CodeQualityDmc");
		}

		public static UserSelectionConfiguratorOptionalString GetCodeQualityTextOption(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "SystemPage", "CodeQualityText");
		}

		public static UserSelectionConfiguratorOptionalString GetCodeQualityVerificationOption(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "SystemPage", "CodeQualityVerification");
		}

		/// <summary>
		/// Another list of the accessory page; its rows are kept apart from the general cable rows
		/// read by GetCableAccessoryList.
		/// </summary>
		public static UserSelectionConfiguratorList GetDiDoCableList(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetListOnPage(model, "AccessoryPage", "DiDoCableRows");
		}

		/// <summary>
		/// The external lights, their cables and their holder are three string options of the
		/// lights and filters page.
		/// </summary>
		public static UserSelectionConfiguratorOptionalString GetExternalLightsCablesOption(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "LightsAndFiltersPage", "ExternalLightsCables");
		}

		public static UserSelectionConfiguratorOptionalString GetExternalLightsHolderOption(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "LightsAndFiltersPage", "ExternalLightsHolder");
		}

		public static UserSelectionConfiguratorOptionalString GetExternalLightsOption(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "LightsAndFiltersPage", "ExternalLights");
		}

		/// <summary>
		/// Method name and option name are spelled alike; the string must stay identical to the
		/// option's name on the page.
		/// </summary>
		public static UserSelectionConfiguratorOptionalString GetFilteLightsConflictOption(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "LightsAndFiltersPage", "FilteLightsConflict");
		}

		/// <summary>
		/// Unlike the filters themselves, this conflict option is read from the accessory page,
		/// where the lens cover options are.
		/// </summary>
		public static UserSelectionConfiguratorOptionalString GetFiltersLensCoverConflictOption(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "AccessoryPage", "FiltersLensCoverConflict");
		}

		public static UserSelectionConfiguratorOptionalString GetFiltersOption(this Graph.IGraph model)
		{
			// The option is named "Filter" although the method name says Filters.
			return UserSelectionStructureHelper.GetStringOnPage(model, "LightsAndFiltersPage", "Filter");
		}

		public static UserSelectionConfiguratorList GetGeneralAccessoryList(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetListOnPage(model, "AccessoryPage", "GeneralAccessoryRows");
		}

		/// <summary>
		/// The identify flags are bool options of the system page, one per kind: Barcode, Code,
		/// Dmc, Pattern and Text.
		/// </summary>
		public static UserSelectionConfiguratorOptionalBool GetIdentifyBarcodeOption(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetBoolOnPage(model, "SystemPage", "IdentifyBarcode");
		}

		public static UserSelectionConfiguratorOptionalBool GetIdentifyCodeOption(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetBoolOnPage(model, "SystemPage", "IdentifyCode");
		}

		public static UserSelectionConfiguratorOptionalBool GetIdentifyDmcOption(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetBoolOnPage(model, "SystemPage", "IdentifyDmc");
		}

		public static UserSelectionConfiguratorOptionalBool GetIdentifyPatternOption(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetBoolOnPage(model, "SystemPage", "IdentifyPattern");
		}

		public static UserSelectionConfiguratorOptionalBool GetIdentifyTextOption(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetBoolOnPage(model, "SystemPage", "IdentifyText");
		}

		public static UserSelectionConfiguratorOptionalString GetInternalLightsOption(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "LightsAndFiltersPage", "InternalLights");
		}

		/// <summary>
		/// Lens accessories come from the accessory page, while the special lens accessories
		/// (GetSpecialLensAccessoryList) come from the camera and lens page.
		/// </summary>
		public static UserSelectionConfiguratorList GetLensAccessoryList(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetListOnPage(model, "AccessoryPage", "LensAccessoryRows");
		}

		/// <summary>
		/// The lens cover and its extender are separate string options of the accessory page.
		/// </summary>
		public static UserSelectionConfiguratorOptionalString GetLensCoverExtenderOption(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "AccessoryPage", "LensCoverExtender");
		}

		public static UserSelectionConfiguratorOptionalString GetLensCoverOption(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "AccessoryPage", "LensCover");
		}

		public static UserSelectionConfiguratorOptionalString GetLensMlfbOption(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "CameraAndLensPage", "LensMlfb");
		}

		/// <summary>
		/// This minimum point size belongs to the camera and lens page, not to the system page that
		/// holds the DMC and verification point sizes.
		/// </summary>
		public static UserSelectionConfiguratorOptionalDouble GetMinCodePointSizeOption(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetDoubleOnPage(model, "CameraAndLensPage", "MinCodePointSize");
		}

		public static UserSelectionConfiguratorOptionalDouble GetMinStructureSizePatternMatchingOption(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetDoubleOnPage(model, "SystemPage", "MinStructureSizePatternMatching");
		}

		public static UserSelectionConfiguratorOptionalInt GetMobileReaderCountOption(this Graph.IGraph model)
		{
			// The mobile reader is chosen on the system page, the stationary reader on the camera and lens
			// page.
			return UserSelectionStructureHelper.GetIntOnPage(model, "SystemPage", "MobileCodeReaderCount");
		}

		/// <summary>
		/// The option names of the mobile reader carry "Code", which the method names leave out.
		/// </summary>
		public static UserSelectionConfiguratorOptionalString GetMobileReaderMlfbOption(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "SystemPage", "MobileCodeReaderMlfb");
		}

		public static UserSelectionConfiguratorList GetMountingAccessoryList(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetListOnPage(model, "AccessoryPage", "MountingRows");
		}

		public static UserSelectionConfiguratorOptionalDouble GetPixelPerDotOption(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetDoubleOnPage(model, "CameraAndLensPage", "PixelPerDot");
		}

		public static UserSelectionConfiguratorList GetPowerSupplyAccessoryList(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetListOnPage(model, "AccessoryPage", "PowerSupplyRows");
		}

		/// <summary>
		/// The software lists follow the identification kinds: one list each for pattern, text and
		/// verification, all on the system page.
		/// </summary>
		public static UserSelectionConfiguratorList GetSoftwarePatternList(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetListOnPage(model, "SystemPage", "SoftwarePatternRows");
		}

		public static UserSelectionConfiguratorList GetSoftwareTextList(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetListOnPage(model, "SystemPage", "SoftwareTextRows");
		}

		public static UserSelectionConfiguratorList GetSoftwareVerificationList(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetListOnPage(model, "SystemPage", "SoftwareVerificationRows");
		}

		public static UserSelectionConfiguratorList GetSpecialLensAccessoryList(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetListOnPage(model, "CameraAndLensPage", "SpecialLensAccessoryRows");
		}

		/// <summary>
		/// SpecialText is a bool option of the system page, but it is not one of the Identify
		/// flags.
		/// </summary>
		public static UserSelectionConfiguratorOptionalBool GetSpecialTextOption(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetBoolOnPage(model, "SystemPage", "SpecialText");
		}

		/// <summary>
		/// Chooses between the stationary and the mobile reader; the count and Mlfb options of
		/// these two live on different pages.
		/// </summary>
		public static UserSelectionConfiguratorOptionalString GetStationaryOrMobileOption(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "SystemPage", "StationaryOrMobile");
		}

		/// <summary>
		/// The stationary count is the option "CodeReaderCount" of the camera and lens page; its
		/// name has no stationary prefix.
		/// </summary>
		public static UserSelectionConfiguratorOptionalInt GetStationaryReaderCountOption(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetIntOnPage(model, "CameraAndLensPage", "CodeReaderCount");
		}

		public static UserSelectionConfiguratorOptionalString GetStationaryReaderMlfbOption(this Graph.IGraph model)
		{
			// The stationary reader is the code reader of the camera and lens page.
			return UserSelectionStructureHelper.GetStringOnPage(model, "CameraAndLensPage", "CodeReaderMlfb");
		}

		/// <summary>
		/// The text size is read as an int, while the other sizes in this class are doubles.
		/// </summary>
		public static UserSelectionConfiguratorOptionalInt GetTextSizeOption(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetIntOnPage(model, "SystemPage", "TextSize");
		}

		public static UserSelectionConfiguratorList GetWebInterfaceCableList(this Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetListOnPage(model, "AccessoryPage", "WebInterfaceCableRows");
		}
	}
}
