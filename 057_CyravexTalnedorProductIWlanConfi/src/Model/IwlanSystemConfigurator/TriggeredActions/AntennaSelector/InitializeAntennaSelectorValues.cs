/*
 * Sets up the antenna options for every node named "Device" in the model graph whenever one of the
 * trigger names fires. Execute finds each device node and passes it to SetAntennaValues. That
 * method reads the model-wide NeedRcoax and conformal-coating options from the graph. For each
 * antenna element of the device, it then fills the available values of frequency, montage type,
 * characteristics, placement and three cable-length options, and gives an empty count a default.
 * No state is kept between calls; everything is read from the graph on each run.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Collections;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.AntennaSelector
{
	internal class InitializeAntennaSelectorValues : IwlanTriggeredActionBase
	{
		#region Constructors

		public InitializeAntennaSelectorValues(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
			: base(serviceWrapper, modelInitializer)
		{
		}

		#endregion

		#region Overrides Of IwlanTriggeredActionBase

		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return "IwlanSystemConfigurator";
				yield return "DeviceConfiguratorPage";
				yield return "InterfaceList";
				yield return "Client";
				yield return "AccessPoint";
			}
		}

		public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
		{
			// changedOptions is ignored, so every Device node is rebuilt on each trigger, not only
			// the one that changed.
			model
				.Nodes.OfType<UserSelectionConfiguratorOptionalString>()
				.Where(option => option.Name == "Device")
				.ForEach(device => { SetAntennaValues(model, device); });
		}

		#endregion

		private void SetAntennaValues(IGraph model, UserSelectionConfiguratorOptionalString device)
		{
			var antennas = IwlanStructureHelper.GetAntennaElements(model, device);
			// Read once per device and reused for all of its antennas.
			var rCoaxOption = IwlanStructureHelper.GetNeedRcoaxOption(model);
			antennas.ForEach(antenna =>
			                 {
				                 var antennaFreqOption = IwlanStructureHelper.GetAntennaFrequencyOption(model, antenna);
				                 // With NeedRcoax set to true, the only frequency offered is the
				                 // RCoax frequency. If that frequency has no value, the antenna's
				                 // frequency option is left exactly as it was. A NeedRcoax option
				                 // that is empty or false offers the full frequency list instead.
				                 if (rCoaxOption.HasValue && rCoaxOption.Value)
				                 {
					                 var rCoaxFrequency = IwlanStructureHelper.GetRCoaxFrequencyOption(model);
					                 if (rCoaxFrequency.HasValue)
					                 {
						                 SetAvailableValuesAndSelectValue(antennaFreqOption, new List<string> { rCoaxFrequency.Value });
					                 }
				                 }
				                 else
				                 {
					                 SetAvailableValuesAndTrySelectValue(antennaFreqOption, IwlanConstantLists.AntennaFrequency);
				                 }

				                 var antennaCountOption = IwlanStructureHelper.GetDeviceOrAntennaCountOption(model, antenna);
				                 // An empty count becomes 1, while an existing value, including 0,
				                 // is kept as it is.
				                 if (!antennaCountOption.HasValue)
				                 {
					                 antennaCountOption.Value = 1;
				                 }

				                 var montageTypeOption = IwlanStructureHelper.GetAntennaMontageTypeOption(model, antenna);
				                 SetAvailableValuesAndTrySelectValue(montageTypeOption, IwlanConstantLists.Antenna.MontageTypes);

				                 var characteristicsOption = IwlanStructureHelper.GetAntennaCharacteristicsOption(model, antenna);
				                 SetAvailableValuesAndTrySelectValue(characteristicsOption, IwlanConstantLists.Antenna.Characteristics);

				                 var placementOption = IwlanStructureHelper.GetAntennaMontagePlacementOption(model, antenna);
				                 SetAvailableValuesAndTrySelectValue(placementOption, IwlanConstantLists.Antenna.MontagePlacements);

				                 var conformalCoatingOption = IwlanStructureHelper.GetNeedConformalCoating(model);

				                 // Rail cable lengths are offered only when the coating option is
				                 // visible, has a value and is true. A hidden option counts as
				                 // false even if it holds true.
				                 var showRailCables = conformalCoatingOption.Visible && conformalCoatingOption.HasValue && conformalCoatingOption.Value;

				                 var cabinetBushingLPCableLengthOption = IwlanStructureHelper.GetClientCabinetBushingLpCableLengthOption(model, antenna);
				                 // All three cable-length options choose between the same two
				                 // lists using showRailCables, so they always offer the same
				                 // lengths.
				                 SetAvailableValuesAndSelectValue(cabinetBushingLPCableLengthOption, showRailCables ? IwlanConstantLists.CableLengthsRail : IwlanConstantLists.CableLengthsWithout03);

				                 var bushingAntennaCableLengthOption = IwlanStructureHelper.GetClientBushingAntennaCableLengthOption(model, antenna);
				                 SetAvailableValuesAndSelectValue(bushingAntennaCableLengthOption, showRailCables ? IwlanConstantLists.CableLengthsRail : IwlanConstantLists.CableLengthsWithout03);

				                 var lpantennaCableLengthOption = IwlanStructureHelper.GetClientLpAntennaCableLengthOption(model, antenna);
				                 SetAvailableValuesAndSelectValue(lpantennaCableLengthOption, showRailCables ? IwlanConstantLists.CableLengthsRail : IwlanConstantLists.CableLengthsWithout03);
			                 });
		}
	}
}
