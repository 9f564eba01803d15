using System.Collections.Generic;
using System.Linq;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.AntennaSelector
{
	/// <summary>
	/// Narrows the antenna articles of an antenna element through a chain of filters: RCoax,
	/// frequency, montage type, licence, then angled or characteristics, placement and device
	/// connection count.
	/// </summary>
	internal class SetPossibleAntennas : IwlanTriggeredActionBase
	{
		#region Constructors

		public SetPossibleAntennas(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
			: base(serviceWrapper, modelInitializer)
		{
		}

		#endregion

		#region Overrides Of IwlanTriggeredActionBase

		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return "Angled";
				yield return "Characteristics";
				yield return "Frequency";
				yield return "MontagePlacement";
				yield return "MontageType";

				//The relevant trigger options for the interface options
				yield return "Device";
				yield return "NeedRcoax";

				//The relevant trigger options for the global options
				yield return "Country";
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// True only when the option is visible and set. Otherwise the antenna is cleared only if
		/// NeedRcoax is explicitly false; when it is true or unset, the selected antenna is kept.
		/// The string variant below follows the same rule.
		/// </summary>
		private bool CheckIsVisibleAndHasValueForBoolOption(Cyravex.Graph.IGraph model, UserSelectionConfiguratorOptionalBool option, UserSelectionConfiguratorOptionalString antennaOption)
		{
			if (option.Visible && option.HasValue)
			{
				return true;
			}
			var needRCoax = IwlanStructureHelper.GetNeedRcoaxOption(model);
			if (needRCoax.HasValue && !needRCoax.Value)
			{
				ClearAntenna(antennaOption);
			}
			return false;
		}

		private bool CheckIsVisibleAndHasValueForStringOption(Cyravex.Graph.IGraph model, UserSelectionConfiguratorOptionalString option, UserSelectionConfiguratorOptionalString antennaOption)
		{
			if (option.Visible && option.HasValue)
			{
				return true;
			}
			var needRCoax = IwlanStructureHelper.GetNeedRcoaxOption(model);
			if (needRCoax.HasValue && !needRCoax.Value)
			{
				ClearAntenna(antennaOption);
			}
			return false;
		}


		private void ClearAntenna(UserSelectionConfiguratorOptionalString antennaOption)
		{
			antennaOption.ClearValue();
		}

		#endregion

		#region Overrides Of IwlanTriggeredActionBase

		public override void Execute(Cyravex.Graph.IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
		{
			// TreeId is matched by substring. Any Country, NeedRcoax or Device change recomputes
			// every antenna list and skips the interface-level path, even if other options changed
			// in the same batch.
			var changedOptionList = changedOptions.ToList();
			if (changedOptionList.Any(x => x.TreeId.Contains("Country") ||
			                               x.TreeId.Contains("NeedRcoax") ||
			                               x.TreeId.Contains("Device")))
			{
				SetPossibleAntennasForGlobalOptions(model);
				return;
			}
			SetPossibleAntennasForInterfaceOptions(model, changedOptionList);
		}

		private void SetPossibleAntennasForGlobalOptions(Cyravex.Graph.IGraph model)
		{
			var interfaceListAntennaOptions = IwlanStructureHelper.GetAllAntennaOption(model);
			if (null == interfaceListAntennaOptions || !interfaceListAntennaOptions.Any())
			{
				return;
			}
            foreach(var antennaArticleOption in interfaceListAntennaOptions)
            {
                if (null == antennaArticleOption)
                {
                    continue;
                }
                //The parent node
                var antennaCompositeOption = UserSelectionConfiguratorHelper.GetParent(model, antennaArticleOption) as UserSelectionConfiguratorListElement;
                SetPossibleAntennasForListElement(model, antennaCompositeOption);
            }
		}

		private void SetPossibleAntennasForInterfaceOptions(Cyravex.Graph.IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptionList)
		{
			// Only the first changed option under InterfaceList is used; others in the same batch
			// are not handled here.
			var mainChangedOption = changedOptionList.FirstOrDefault(option => option.TreeId.Contains("InterfaceList"));
			if (null == mainChangedOption)
			{
				return;
			}
			var antennaListElement = UserSelectionConfiguratorHelper.GetParent(model, mainChangedOption) as UserSelectionConfiguratorListElement;
			if (null == antennaListElement)
			{
				return;
			}
			SetPossibleAntennasForListElement(model, antennaListElement);
		}

		private void SetPossibleAntennasForListElement(Cyravex.Graph.IGraph model, UserSelectionConfiguratorListElement antennaListElement)
		{
            //Setting the option objects
            var antennaFreqOption = IwlanStructureHelper.GetAntennaFrequencyOption(model, antennaListElement);
			var antennaMontageTypeOption = IwlanStructureHelper.GetAntennaMontageTypeOption(model, antennaListElement);
			var antennaCharacteristicsOption = IwlanStructureHelper.GetAntennaCharacteristicsOption(model, antennaListElement);
			var antennaMontagePlacementOption = IwlanStructureHelper.GetAntennaMontagePlacementOption(model, antennaListElement);
			var antennaAngledOption = IwlanStructureHelper.GetAntennaAngledOption(model, antennaListElement);
			var antennaOption = IwlanStructureHelper.GetAntennaOption(model, antennaListElement);
			var deviceCompositeOption = IwlanStructureHelper.GetDeviceOptionForAntennaComposition(model, antennaListElement);
			var needRCoaxOption = IwlanStructureHelper.GetNeedRcoaxOption(model);
			var countryIsoOption = IwlanStructureHelper.GetCountryIsoOption(model);
			var antennaCountOption = IwlanStructureHelper.GetDeviceOrAntennaCountOption(model, antennaListElement);
			var productService = ServiceWrapper.ProductService;
			// All antenna group members except trashed editions form the starting set.
			var antennaGroup = productService.GetArticleGroupMembers("IWLAN", EditionsFilterMode.IncludeAllExceptTrash, "Antenna");
            //If no value is selected in the count option, the default value has to be set
			if (!antennaCountOption.HasValue || antennaCountOption.Value==0)
			{
				// Unlike the initializer, a count of zero is also reset to 1.
				antennaCountOption.Value = 1;
			}
			//First check the visibility of the RCoax Option (needed for initial availability check of all other options)
			if (!CheckIsVisibleAndHasValueForBoolOption(model, needRCoaxOption, antennaOption))
			{
				// Each stage returns early when its option is not visible or unset, so the antenna
				// option keeps its previous available values until the chain completes.
				return;
			}
			//Start creating the available antennas, beginning with the antennas with the selected RCoax option, since they warrant that every other option can be used with each antenna
			var availableAntennas = IwlanFilterHelper.FilterByAntennaRcoax(productService, needRCoaxOption.Value, antennaGroup);
			//Check the visibility of the frequency option and filter the available antenna articles
			if (!CheckIsVisibleAndHasValueForStringOption(model, antennaFreqOption, antennaOption))
			{
				return;
			}
			availableAntennas = IwlanFilterHelper.FilterByFrequency(productService, antennaFreqOption.Value, availableAntennas);

			// filter for antenna connection count if there is Rcoax
			if(needRCoaxOption.Value)
			{
				//Filter by articles with connection count property
				availableAntennas = IwlanFilterHelper.FilterByHasAntennaConnectionCount(productService, availableAntennas);
				//Set the available antennas to the antenna option
				SetAvailableValuesAndTrySelectValue(antennaOption, availableAntennas);
				// With RCoax required, only the RCoax, frequency and connection-count-property
				// filters apply; montage, licence, characteristics and placement are skipped.
				return;
			}

			//Check the visibility of the montageType option and filter the available antenna articles
			if (!CheckIsVisibleAndHasValueForStringOption(model, antennaMontageTypeOption, antennaOption))
			{
				return;
			}
			availableAntennas = IwlanFilterHelper.FilterByAntennaMontageType(productService, antennaMontageTypeOption.Value, availableAntennas);
			// Applied before the montage-type branch so that both branches honour the country's
			// radio licences.
			availableAntennas = IwlanFilterHelper.FilterByAntennaLicence(productService, deviceCompositeOption.Value, countryIsoOption.Value, availableAntennas, ServiceWrapper.RadioLicences);

			//Whether to check the presence of other options and move on
			if (antennaMontageTypeOption.Value == IwlanConstantLists.Antenna.MontageTypes[1])
			{
				//Filter by angled option if the angled option has a value
				if (antennaAngledOption.HasValue)
				{
					SetAvailableValuesAndTrySelectValue(antennaOption, IwlanFilterHelper.FilterByAngledOption(productService, antennaAngledOption.Value, availableAntennas));
				}
				// For the second montage type, characteristics and placement are skipped. Without
				// an angled value the antenna option is not updated at all.
				return;
			}

			//Check the visibility of the characteristics option and filter the available antenna articles
			if (!CheckIsVisibleAndHasValueForStringOption(model, antennaCharacteristicsOption, antennaOption))
			{
				return;
			}
			availableAntennas = IwlanFilterHelper.FilterByAntennaCharacteristics(productService, antennaCharacteristicsOption.Value, availableAntennas);

			// Placement is filtered only for the second characteristics entry; other
			// characteristics ignore the placement option.
			if (antennaCharacteristicsOption.Value == IwlanConstantLists.Antenna.Characteristics[1])
			{
				//Check the visibility of the montagePlacement option and filter the available antenna articles
				if (!CheckIsVisibleAndHasValueForStringOption(model, antennaMontagePlacementOption, antennaOption))
				{
					return;
				}
				availableAntennas = IwlanFilterHelper.FilterByAntennaPlacement(productService, antennaMontagePlacementOption.Value, availableAntennas);
			}
            // The connection-count filter is skipped while no device is selected.
            if (deviceCompositeOption.HasValue)
            {
                availableAntennas = IwlanFilterHelper.FilterByAntennaConnectionCount(productService, deviceCompositeOption.Value, availableAntennas);
            }

			SetAvailableValuesAndTrySelectValue(antennaOption, availableAntennas);
		}
		#endregion
	}
}
