using System.Collections.Generic;
using System.Linq;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.AntennaSelector
{
	/// <summary>
	/// Caps the antenna count of each affected antenna element at the number of that antenna that
	/// fits the chosen device.
	/// </summary>
	internal class SetAntennaMaxCount : IwlanTriggeredActionBase
	{
		#region Constructors

		public SetAntennaMaxCount(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
			: base(serviceWrapper, modelInitializer)
		{
		}

		#endregion

		#region Overrides Of IwlanTriggeredActionBase

		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return "Antenna";
				yield return "Device";
			}
		}

		public override void Execute(Cyravex.Graph.IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
		{
			// Materialised once because the list is searched for access points and clients and
			// passed on again.
			var changedOptionsList = changedOptions as IList<UserSelectionConfiguratorBusinessObject> ?? changedOptions.ToList();
			//Only if AccessPoint - no other antennas available
			if (IwlanStructureHelper.AnyOptionIsAccessPoint(changedOptionsList))
			{
				var rCoaxOption = IwlanStructureHelper.GetNeedRcoaxOption(model);
				// With RCoax required, access point antenna counts are left unchanged; the client
				// branch below still runs.
				if (!(rCoaxOption.HasValue && rCoaxOption.Value))
				{
					foreach(var antenna in IwlanStructureHelper.GetAntennaListElementByVariousOptions(model, changedOptionsList, true))
					{
						if(null == antenna)
						{
							continue;
						}
						SetAntennasCountOptions(model, antenna);
					}
				}
			}
			// Not an else: a batch with both access point and client changes updates both.
			if (IwlanStructureHelper.AnyOptionIsClient(changedOptionsList))
			{
				foreach (var antenna in IwlanStructureHelper.GetAntennaListElementByVariousOptions(model, changedOptionsList, false))
				{
					if (null == antenna)
					{
						continue;
					}
					SetAntennasCountOptions(model, antenna);
				}
			}
		}

		private void SetAntennasCountOptions(Cyravex.Graph.IGraph model, UserSelectionConfiguratorListElement antennaElement)
		{
			var antennaCountOption = IwlanStructureHelper.GetDeviceOrAntennaCountOption(model, antennaElement);
			var deviceCompositeOption = IwlanStructureHelper.GetDeviceOptionForAntennaComposition(model, antennaElement);
			var antennaArticleOption = IwlanStructureHelper.GetAntennaOption(model, antennaElement);
			//When the device is not selected or the selected antenna is an invalid selection the countoptions will be left untouched
			if (!deviceCompositeOption.HasValue || !antennaArticleOption.HasValue)
			{
				return;
			}
			var availableAntennaConnectionsCount = ServiceWrapper.ProductService.GetArticlePropertyValue(antennaArticleOption.Value, "AntennaConnectionsCount").AsInt();
			var deviceAntennaPossibleConnectionsCount = ServiceWrapper.ProductService.GetPropertyValueById(deviceCompositeOption.Value, "AntennaConnectionsCount", false).AsInt();
            //If the max connections count of the device is 1 we limit it to 1, no matter what the antenna offers
			if (deviceAntennaPossibleConnectionsCount == 1)
			{
				SetMaxCount(antennaCountOption, 1);
				return;
			}
            //The available antennas regarding the selected antenna, the not possible connection slots are removed
            var deviceHasAntennaSlotsCount = ServiceWrapper.ProductService.GetArticlePropertyValue(deviceCompositeOption.Value, "RadioCardsCount").AsInt();
            // Connections per radio card divided by connections per antenna, in integer division.
            // Example: 4 device connections, 2 radio cards and an antenna with 2 connections give
            // 4 / 2 = 2, then 2 / 2 = 1. A per-card quotient of 0 and an antenna connection count
            // of 0 are each treated as 1. 2 per card with a 3-connection antenna gives 0.
            var radioCardsCountForAddedAntenna = (deviceAntennaPossibleConnectionsCount / deviceHasAntennaSlotsCount == 0 ? 1 : deviceAntennaPossibleConnectionsCount / deviceHasAntennaSlotsCount) / (availableAntennaConnectionsCount == 0 ? 1 : availableAntennaConnectionsCount);
            //We fill in the antenna slots for the device and set them as max counts
			SetMaxCount(antennaCountOption, radioCardsCountForAddedAntenna);
		}

		/// <summary>
		/// Lowers the current count only when it exceeds the new maximum; a smaller or unset count
		/// is kept.
		/// </summary>
		private void SetMaxCount(UserSelectionConfiguratorOptionalInt antennaCountOption, int maxCount)
		{
			//We only adjust the shown value if the selected antennas would not fi into the device anymore regarding the losen connection count per antenna
			if (antennaCountOption.HasValue && antennaCountOption.Value > maxCount)
			{
				antennaCountOption.Value = maxCount;
			}
			antennaCountOption.MaxValue = maxCount;
		}

		#endregion
	}
}
