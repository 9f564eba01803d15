/*
 * Fills the antenna page options of both radio links from the chosen participant device. For each
 * participant and antenna page pair it decides whether antenna options apply at all, limits the
 * antenna amount choices, narrows the antenna article list, and resets the accessory flags when no
 * antenna article is chosen. Execute pairs participant 1 with antenna 1 and participant 2 with
 * antenna 2. The meta infos supply the product service for property and article queries, and the
 * radio licence map from the constructor is passed unchanged to the article lookup.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Globalization;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific.WlanDistanceConfigurator;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Helper;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.WlanDistanceConfigurator;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core.TriggeredActions.Graphic
{
	internal class InitializeAntennaProperties : WlanDistanceConfiguratorTriggeredAction
	{
		#region  Fields
		private readonly WlanDistanceConfiguratorMetaInfos _wlanDistanceConfiguratorMetaInfos;
		private Dictionary<string, List<RadioLicenceObject>> _radioLicences;
		#endregion

		#region  Constructors
		public InitializeAntennaProperties(WlanDistanceConfiguratorMetaInfos wlanDistanceConfiguratorMetaInfos, Dictionary<string, List<RadioLicenceObject>> radioLicences) : base(wlanDistanceConfiguratorMetaInfos)
		{
			_wlanDistanceConfiguratorMetaInfos = wlanDistanceConfiguratorMetaInfos;
			_radioLicences = radioLicences;
		}
		#endregion

		#region  Properties
		public override IEnumerable<string> Triggers
		{
			get
			{
				// Four names trigger this action: the device article, the antenna article, the
				// WLAN channel and the root.
				yield return WlanDistanceStructureNames.DevicePage.Mlfb;
				yield return WlanDistanceStructureNames.AntennaPage.Mlfb;
				yield return WlanDistanceStructureNames.SettingsPage.WlanChannel;
				yield return WlanDistanceStructureNames.RootName;
			}
		}
		#endregion

		#region  Methods
		public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
		{
			SetAntennaProperties(model, WlanDistanceStructureNames.DevicePage.NameParticipant1, WlanDistanceStructureNames.AntennaPage.NameAntenna1);
			SetAntennaProperties(model, WlanDistanceStructureNames.DevicePage.NameParticipant2, WlanDistanceStructureNames.AntennaPage.NameAntenna2);
		}

		private void SetAntennaProperties(IGraph model, string participantPageName, string antennaPageName)
		{
			UserSelectionConfiguratorOptionalString deviceOption = WlanDistanceStructureHelper.GetDeviceMlfbOption(model, participantPageName);
			UserSelectionConfiguratorOptionalString antennaMlfbOption = WlanDistanceStructureHelper.GetAntennaMlfbOption(model, antennaPageName);
			UserSelectionConfiguratorOptionalString antennaAmountOption = WlanDistanceStructureHelper.GetAntennaAmountOption(model, antennaPageName);

			// don't show antenna cross page options if participant device has internal antenna
			if (deviceOption.HasValue && _wlanDistanceConfiguratorMetaInfos.ProductService.GetPropertyValueById(deviceOption.Value, "AntennaInternalCount", false).AsInt() > 0)
			{
				// A device whose AntennaInternalCount property is above zero gets no external
				// antenna. The amount is cleared and given an empty choice list, the antenna
				// article is cleared, and the method returns before the panel feedthrough and
				// lightning protection flags are touched.
				antennaAmountOption.ClearValue();
				SetAvailableValuesAndTrySelectValue(antennaAmountOption, Enumerable.Empty<string>());
				antennaMlfbOption.ClearValue();
				return;
			}

			// otherwise calc max antenna amount and set available values
			if (antennaMlfbOption.HasValue)
			{
				// The amount list runs from 1 to the helper's maximum: a maximum of 3 offers "1",
				// "2", "3", and a maximum of 0 gives an empty list. Enumerable.Range throws on a
				// negative count.
				int maxCount = WlanDistanceCalculatorHelper.GetMaxAntennaCount(_wlanDistanceConfiguratorMetaInfos.ProductService, deviceOption.Value, antennaMlfbOption.Value);
				SetAvailableValuesAndSelectValue(antennaAmountOption, Enumerable.Range(1, maxCount).Select(InvariantCultureConverter.IntToString));
			}

			// Starts empty so that, without a chosen antenna article, the antenna article option
			// below gets an empty choice list.
			IEnumerable<CatalogItem> articelsAntenna = Enumerable.Empty<CatalogItem>();
			// A missing device is passed to the article query as an empty string.
			string device = deviceOption.HasValue ? deviceOption.Value : string.Empty;

			if (antennaMlfbOption.HasValue)
			{
				articelsAntenna = WlanDistanceConfigurationHelper.GetArticles(_wlanDistanceConfiguratorMetaInfos.ProductService, model, device, SelectionModeArticleType.Antenna, _radioLicences);
			}

			SetAvailableValuesAndTrySelectValue(antennaMlfbOption, articelsAntenna.Select(articleAntenna => articleAntenna.Mlfb));

			// show antenna options only if participant device needs outer antenna
			UserSelectionConfiguratorOptionalBool panelFeedthroughOption = WlanDistanceStructureHelper.GetPanelFeedthroughOption(model, antennaPageName);
			UserSelectionConfiguratorOptionalBool lightningProtectionOption = WlanDistanceStructureHelper.GetLightningProtectionOption(model, antennaPageName);

			// This runs after the article list was set, so it sees the antenna article option as
			// that call left it. With no article chosen, the amount is cleared and both accessory
			// flags are forced to false.
			if (!antennaMlfbOption.HasValue)
			{
				antennaAmountOption.ClearValue();
				panelFeedthroughOption.Value = false;
				lightningProtectionOption.Value = false;
			}
		}
		#endregion
	}
}
