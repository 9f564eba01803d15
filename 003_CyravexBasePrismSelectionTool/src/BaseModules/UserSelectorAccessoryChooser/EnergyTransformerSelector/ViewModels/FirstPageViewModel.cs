using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser.EnergyTransformerSelector.ViewModels
{
	/// <summary>
	/// The single page of the energy transformer selector; each attributed property is bound by
	/// name to the option of the same name on the "FirstPage" composition.
	/// </summary>
	public class FirstPageViewModel : CompositionViewModel
	{
		#region Public Constructors

		public FirstPageViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel) : base(core, compositionModel)
		{
		}

		#endregion Public Constructors

		#region Public Properties

		[UserSelectionTextOption("BaseUnit")]
		public TextOptionViewModel BaseUnitOption { get; set; }

		[UserSelectionTextOption("EnergyTransformerEnable", OptionStringDisplayTypes.RadioButtons)]
		public TextOptionViewModel EnergyTransformerEnableOption { get; set; }

		[UserSelectionIntegerOption("PrimaryCurrent", NumberOptionDisplayTypes.ComboBoxOptional)]
		public NumberOptionViewModel PrimaryCurrentOption { get; set; }

		[UserSelectionTextOption("SecondaryCurrent", OptionStringDisplayTypes.Dropdown)]
		public TextOptionViewModel SecondaryCurrentOption { get; set; }

		[UserSelectionTextOption("ConnectionType", OptionStringDisplayTypes.Dropdown)]
		public TextOptionViewModel ConnectionTypeOption { get; set; }

		[UserSelectionIntegerOption("CableLength", NumberOptionDisplayTypes.ComboBoxOptional)]
		public NumberOptionViewModel CableLengthOption { get; set; }

		[UserSelectionTextOption("MeasurementAccuracy", OptionStringDisplayTypes.Dropdown)]
		public TextOptionViewModel MeasurementAccuracyOption { get; set; }

		[UserSelectionTextOption("SecondaryCableDiameter", OptionStringDisplayTypes.Dropdown)]
		public TextOptionViewModel SecondaryCableDiameterOption { get; set; }

		[UserSelectionTextOption("PrimaryCableDiameter", OptionStringDisplayTypes.Dropdown)]
		public TextOptionViewModel PrimaryCableDiameterOption { get; set; }

		[UserSelectionTextOption("EnergyTransformerMlfb", OptionStringDisplayTypes.Dropdown)]
		public TextOptionViewModel EnergyTransformerMlfbOption { get; set; }

		#endregion Public Properties
	}
}
