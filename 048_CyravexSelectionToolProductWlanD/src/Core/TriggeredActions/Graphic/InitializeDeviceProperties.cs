/*
 * Refreshes the device page of both participants, participant 1 first: for each one it sets the
 * transmit power attenuation choices and the device article choices. The attenuation list from the
 * helper is applied once unconditionally. It is then applied again, in full when a device article
 * is chosen or as an empty list when not, so the last call decides what is offered. Device
 * articles come from the product service, queried with the radio licence map handed to the
 * constructor.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Helper;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.WlanDistanceConfigurator;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using System.Collections;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core.TriggeredActions.Graphic
{
	internal class InitializeDeviceProperties : WlanDistanceConfiguratorTriggeredAction
	{
		#region  Fields
		private readonly WlanDistanceConfiguratorMetaInfos _wlanDistanceConfiguratorMetaInfos;
		private Dictionary<string, List<RadioLicenceObject>> _radioLicences;
		#endregion

		#region  Constructors
		/// <summary>
		/// Keeps the meta infos for product service access and the radio licence map, which is
		/// passed unchanged to every article query.
		/// </summary>
		public InitializeDeviceProperties(WlanDistanceConfiguratorMetaInfos wlanDistanceConfiguratorMetaInfos, Dictionary<string, List<RadioLicenceObject>> radioLicences)
			: base(wlanDistanceConfiguratorMetaInfos)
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
				// Five names trigger this action: the root, the device article, and the country,
				// IEEE standard and PROFINET settings.
				yield return WlanDistanceStructureNames.RootName;
				yield return WlanDistanceStructureNames.DevicePage.Mlfb;
				yield return WlanDistanceStructureNames.SettingsPage.Country;
				yield return WlanDistanceStructureNames.SettingsPage.IeeeStandard;
				yield return WlanDistanceStructureNames.SettingsPage.ProfiNet;
			}
		}
		#endregion

		#region  Methods
		public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
		{
			UserSelectionConfiguratorOptionalString transmitPowerAttenuationOption = WlanDistanceStructureHelper.GetTransmitPowerAttenuationOption(model, WlanDistanceStructureNames.DevicePage.NameParticipant1);
			List<string> attenuations = WlanDistanceConfigurationHelper.GetTransmitPowerAttenuationStringList().ToList();
			SetAvailableValuesAndTrySelectValue(transmitPowerAttenuationOption,attenuations);

			UserSelectionConfiguratorOptionalString device1MlfbOption = WlanDistanceStructureHelper.GetDeviceMlfbOption(model, WlanDistanceStructureNames.DevicePage.NameParticipant1);

			List<CatalogItem> articleParticipants = new List<CatalogItem>();
			// Articles are only queried when a device is already chosen. With no device,
			// participant 1's article choices become an empty list, and so do its attenuation
			// choices.
			if (device1MlfbOption.HasValue)
			{
				articleParticipants = WlanDistanceConfigurationHelper.GetArticles(_wlanDistanceConfiguratorMetaInfos.ProductService, model, device1MlfbOption.Value,
					SelectionModeArticleType.Device, _radioLicences).ToList();
				SetAvailableValuesAndTrySelectValue(transmitPowerAttenuationOption, attenuations);
			}
			else
			{
				SetAvailableValuesAndTrySelectValue(transmitPowerAttenuationOption, new List<string>());
			}
			// The device option is offered the Mlfb of each article in articleParticipants.
			SetAvailableValuesAndTrySelectValue(device1MlfbOption, articleParticipants.Select(articleParticipant => articleParticipant.Mlfb));

			transmitPowerAttenuationOption = WlanDistanceStructureHelper.GetTransmitPowerAttenuationOption(model, WlanDistanceStructureNames.DevicePage.NameParticipant2);
			// Participant 2 gets a freshly fetched attenuation list and goes through the same
			// steps on its own page options.
			attenuations =  WlanDistanceConfigurationHelper.GetTransmitPowerAttenuationStringList().ToList();
			SetAvailableValuesAndTrySelectValue(transmitPowerAttenuationOption, attenuations);

			UserSelectionConfiguratorOptionalString device2MlfbOption = WlanDistanceStructureHelper.GetDeviceMlfbOption(model, WlanDistanceStructureNames.DevicePage.NameParticipant2);

			if (device2MlfbOption.HasValue)
			{
				articleParticipants =
					WlanDistanceConfigurationHelper.GetArticles(_wlanDistanceConfiguratorMetaInfos.ProductService, model, device2MlfbOption.Value,
						SelectionModeArticleType.Device, _radioLicences).ToList();
				SetAvailableValuesAndTrySelectValue(transmitPowerAttenuationOption, attenuations);
			}
			else
			{
				SetAvailableValuesAndTrySelectValue(transmitPowerAttenuationOption, new List<string>());
			}
			SetAvailableValuesAndTrySelectValue(device2MlfbOption, articleParticipants.Select(articleParticipant => articleParticipant.Mlfb));
		}
		#endregion
	}
}
