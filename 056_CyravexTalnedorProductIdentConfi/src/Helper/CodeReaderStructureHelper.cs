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
		public static UserSelectionConfiguratorOptionalDouble GetBarcodeLineSizeOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetDoubleOnPage(model, "SystemPage", "BarcodeLineSize");
		}

		public static UserSelectionConfiguratorList GetCableAccessoryList(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetListOnPage(model, "AccessoryPage", "CableRows");
		}

		public static UserSelectionConfiguratorOptionalDouble GetCodePointSizeDmcOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetDoubleOnPage(model, "SystemPage", "CodePointSizeDmc");
		}

		public static UserSelectionConfiguratorOptionalDouble GetCodePointSizeVerificationOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetDoubleOnPage(model, "SystemPage", "CodePointSizeVerification");
		}

		public static UserSelectionConfiguratorOptionalString GetCodeQualityBarcodeOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "SystemPage", "CodeQualityBarcode");
		}

		public static UserSelectionConfiguratorOptionalString GetCodeQualityDmcOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "SystemPage", "CodeQualityDmc");
		}

		public static UserSelectionConfiguratorOptionalString GetCodeQualityTextOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "SystemPage", "CodeQualityText");
		}

		public static UserSelectionConfiguratorOptionalString GetCodeQualityVerificationOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "SystemPage", "CodeQualityVerification");
		}

		public static UserSelectionConfiguratorList GetDiDoCableList(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetListOnPage(model, "AccessoryPage", "DiDoCableRows");
		}

		public static UserSelectionConfiguratorOptionalString GetExternalLightsCablesOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "LightsAndFiltersPage", "ExternalLightsCables");
		}

		public static UserSelectionConfiguratorOptionalString GetExternalLightsHolderOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "LightsAndFiltersPage", "ExternalLightsHolder");
		}

		public static UserSelectionConfiguratorOptionalString GetExternalLightsOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "LightsAndFiltersPage", "ExternalLights");
		}

		public static UserSelectionConfiguratorOptionalString GetFilteLightsConflictOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "LightsAndFiltersPage", "FilteLightsConflict");
		}

		public static UserSelectionConfiguratorOptionalString GetFiltersLensCoverConflictOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "AccessoryPage", "FiltersLensCoverConflict");
		}

		public static UserSelectionConfiguratorOptionalString GetFiltersOption(Graph.IGraph model)
		{
			// The option is named "Filter" although the method name says Filters.
			return UserSelectionStructureHelper.GetStringOnPage(model, "LightsAndFiltersPage", "Filter");
		}

		public static UserSelectionConfiguratorList GetGeneralAccessoryList(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetListOnPage(model, "AccessoryPage", "GeneralAccessoryRows");
		}

		public static UserSelectionConfiguratorOptionalBool GetIdentifyBarcodeOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetBoolOnPage(model, "SystemPage", "IdentifyBarcode");
		}

		public static UserSelectionConfiguratorOptionalBool GetIdentifyCodeOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetBoolOnPage(model, "SystemPage", "IdentifyCode");
		}

		public static UserSelectionConfiguratorOptionalBool GetIdentifyDmcOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetBoolOnPage(model, "SystemPage", "IdentifyDmc");
		}

		public static UserSelectionConfiguratorOptionalBool GetIdentifyPatternOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetBoolOnPage(model, "SystemPage", "IdentifyPattern");
		}

		public static UserSelectionConfiguratorOptionalBool GetIdentifyTextOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetBoolOnPage(model, "SystemPage", "IdentifyText");
		}

		public static UserSelectionConfiguratorOptionalString GetInternalLightsOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "LightsAndFiltersPage", "InternalLights");
		}

		public static UserSelectionConfiguratorList GetLensAccessoryList(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetListOnPage(model, "AccessoryPage", "LensAccessoryRows");
		}

		public static UserSelectionConfiguratorOptionalString GetLensCoverExtenderOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "AccessoryPage", "LensCoverExtender");
		}

		public static UserSelectionConfiguratorOptionalString GetLensCoverOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "AccessoryPage", "LensCover");
		}

		public static UserSelectionConfiguratorOptionalString GetLensMlfbOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "CameraAndLensPage", "LensMlfb");
		}

		public static UserSelectionConfiguratorOptionalDouble GetMinCodePointSizeOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetDoubleOnPage(model, "CameraAndLensPage", "MinCodePointSize");
		}

		public static UserSelectionConfiguratorOptionalDouble GetMinStructureSizePatternMatchingOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetDoubleOnPage(model, "SystemPage", "MinStructureSizePatternMatching");
		}

		public static UserSelectionConfiguratorOptionalInt GetMobileReaderCountOption(Graph.IGraph model)
		{
			// The mobile reader is chosen on the system page, the stationary reader on the camera and lens
			// page.
			return UserSelectionStructureHelper.GetIntOnPage(model, "SystemPage", "MobileCodeReaderCount");
		}

		public static UserSelectionConfiguratorOptionalString GetMobileReaderMlfbOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "SystemPage", "MobileCodeReaderMlfb");
		}

		public static UserSelectionConfiguratorList GetMountingAccessoryList(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetListOnPage(model, "AccessoryPage", "MountingRows");
		}

		public static UserSelectionConfiguratorOptionalDouble GetPixelPerDotOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetDoubleOnPage(model, "CameraAndLensPage", "PixelPerDot");
		}

		public static UserSelectionConfiguratorList GetPowerSupplyAccessoryList(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetListOnPage(model, "AccessoryPage", "PowerSupplyRows");
		}

		public static UserSelectionConfiguratorList GetSoftwarePatternList(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetListOnPage(model, "SystemPage", "SoftwarePatternRows");
		}

		public static UserSelectionConfiguratorList GetSoftwareTextList(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetListOnPage(model, "SystemPage", "SoftwareTextRows");
		}

		public static UserSelectionConfiguratorList GetSoftwareVerificationList(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetListOnPage(model, "SystemPage", "SoftwareVerificationRows");
		}

		public static UserSelectionConfiguratorList GetSpecialLensAccessoryList(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetListOnPage(model, "CameraAndLensPage", "SpecialLensAccessoryRows");
		}

		public static UserSelectionConfiguratorOptionalBool GetSpecialTextOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetBoolOnPage(model, "SystemPage", "SpecialText");
		}

		public static UserSelectionConfiguratorOptionalString GetStationaryOrMobileOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "SystemPage", "StationaryOrMobile");
		}

		public static UserSelectionConfiguratorOptionalInt GetStationaryReaderCountOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetIntOnPage(model, "CameraAndLensPage", "CodeReaderCount");
		}

		public static UserSelectionConfiguratorOptionalString GetStationaryReaderMlfbOption(Graph.IGraph model)
		{
			// The stationary reader is the code reader of the camera and lens page.
			return UserSelectionStructureHelper.GetStringOnPage(model, "CameraAndLensPage", "CodeReaderMlfb");
		}

		public static UserSelectionConfiguratorOptionalInt GetTextSizeOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetIntOnPage(model, "SystemPage", "TextSize");
		}

		public static UserSelectionConfiguratorList GetWebInterfaceCableList(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetListOnPage(model, "AccessoryPage", "WebInterfaceCableRows");
		}
	}
}
