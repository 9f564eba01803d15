/*
 * Popup view model for choosing an antenna within an iwlan composition. Two computed flags decide
 * whether the accessory and cable scroll-spy items appear. RefreshView recomputes them, together
 * with whether the compare command can run, after every option change and every refresh. The
 * technical-compare command sends the antenna's available values to the core, and its callback
 * writes a non-empty chosen value back into AntennaOption.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model;
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel;
using System.Linq;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel.Popups
{
	public class AntennaSelectionViewModel : IwlanCompositionViewModel
	{
		#region Constructors

		public AntennaSelectionViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel, ServiceWrapper serviceWrapper, bool calculateResultOnTheFly = true)
			: base(core, compositionModel, serviceWrapper, calculateResultOnTheFly)
		{
			// The command can run only while AntennaOption has at least one available value.
			// RefreshView re-raises CanExecuteChanged because this is not re-evaluated on its own.
			ShowTechnicalCompareCommand = new DelegateCommand(() => { Core.RequestTechnicalCompare(AntennaOption.AvailableValues, ArticleSelectedAction); }, () => AntennaOption.AvailableValues.Any());
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Three conditions must all hold: the montage type is shown and set to Remote, the antenna
		/// is shown and selected, and at least one of the bushing and outside-placement options is
		/// shown. For example, Remote with an antenna chosen, bushing hidden and outside placement
		/// shown gives true.
		/// </summary>
		public bool AccessorySpyItemVisible
		{
			get
			{
				//Only in remote montage type is a accessory scroll spy item needed
				if (!MontageTypeOption.ShowOption || !MontageTypeOption.HasValue || MontageTypeOption.SelectedValue !=
					"IwlanConfigurator.AntennaSelector.MontageType.Remote")
				{
					return false;
				}

				//If the antenna is already selected,
				//the accessory scroll spy item have to be shown, too
				if (!AntennaOption.ShowOption || !AntennaOption.HasValue)
				{
					return false;
				}

				//Also the accessory scroll spy item is only needed when
				//cabinet bushing or outside placement of the client can be chosen
				if (!ClientCabinetBushingOption.ShowOption && !ClientIsPlacedOutsideOption.ShowOption)
				{
					return false;
				}

				return true;
			}
		}

		[UserSelectionBoolOption("Angled")]
		public YesNoOptionViewModel AngledOption { get; set; }

		[UserSelectionTextOption("Antenna", OptionStringDisplayTypes.HandleVisibleAsMultiSelection, false)]
		public TextOptionViewModel AntennaOption { get; set; }

		[UserSelectionTextOption("CableLengthBushingAntenna", OptionStringDisplayTypes.HandleVisibleAsDropDown, false)]
		public TextOptionViewModel BushingAntennaCableLengthOption { get; set; }

		/// <summary>
		/// Unlike AccessorySpyItemVisible, the third check here uses Visible and Status rather than
		/// ShowOption.
		/// </summary>
		public bool CableSpyItemVisible
		{
			get
			{
				//Cable spy item is only needed if an antenna is selected (or an antenna exists inside the visible range)
				if (!AntennaOption.ShowOption || !AntennaOption.HasValue)
				{
					return false;
				}

				//Only in remote montage type are cable length options to set
				if (!MontageTypeOption.ShowOption || !MontageTypeOption.HasValue || MontageTypeOption.SelectedValue !=
					"IwlanConfigurator.AntennaSelector.MontageType.Remote")
				{
					return false;
				}

				//Only outside mounted or placed on cabinet bushing user can set cable length
				if (ClientCabinetBushingOption.Visible && !ClientCabinetBushingOption.Status || ClientIsPlacedOutsideOption.Visible && !ClientIsPlacedOutsideOption.Status)
				{
					return false;
				}

				return true;
			}
		}

		[UserSelectionTextOption("Characteristics", OptionStringDisplayTypes.HandleVisibleAsDropDown, false)]
		public TextOptionViewModel CharacteristicsOption { get; set; }

		[UserSelectionTextOption("CableLengthClientAntenna", OptionStringDisplayTypes.HandleVisibleAsDropDown, false)]
		public TextOptionViewModel ClientAntennaCableLengthOption { get; set; }

		[UserSelectionTextOption("CableLengthClientBushing", OptionStringDisplayTypes.HandleVisibleAsDropDown, false)]
		public TextOptionViewModel ClientBushingCableLengthOption { get; set; }

		[UserSelectionBoolOption("CabinetBushing")]
		public YesNoOptionViewModel ClientCabinetBushingOption { get; set; }

		[UserSelectionBoolOption("IsPlacedOutside")]
		public YesNoOptionViewModel ClientIsPlacedOutsideOption { get; set; }

		[UserSelectionTextOption("CableLengthClientLp", OptionStringDisplayTypes.HandleVisibleAsDropDown, false)]
		public TextOptionViewModel ClientLpCableLengthOption { get; set; }

		[UserSelectionIntegerOption("Count", NumberOptionDisplayTypes.HandleVisibleAsLabeledValue)]
		public NumberOptionViewModel CountOption { get; set; }

		[UserSelectionTextOption("Frequency", OptionStringDisplayTypes.HandleVisibleAsDropDown, false)]
		public TextOptionViewModel FrequencyOption { get; set; }

		[UserSelectionTextOption("InfoText", OptionStringDisplayTypes.HandleVisibleAsLabeledValue)]
		public TextOptionViewModel InfoTextOption { get; set; }

		[UserSelectionTextOption("CableLengthLpAntenna", OptionStringDisplayTypes.HandleVisibleAsDropDown, false)]
		public TextOptionViewModel LpAntennaCableLengthOption { get; set; }

		[UserSelectionTextOption("MontagePlacement", OptionStringDisplayTypes.HandleVisibleAsDropDown, false)]
		public TextOptionViewModel MontagePlacementOption { get; set; }

		[UserSelectionTextOption("MontageType", OptionStringDisplayTypes.HandleVisibleAsDropDown, false)]
		public TextOptionViewModel MontageTypeOption { get; set; }

		/// <summary>
		/// Evaluated on each read from the configurator type in the core's model. RefreshView does
		/// not raise a change notification for it.
		/// </summary>
		public bool ShowScrollSpy { get { return IwlanCalculationHelper.GetConfiguratorType(Core.Model) == IwlanConfigurators.IwlanSystemConfigurator; } }

		public DelegateCommand ShowTechnicalCompareCommand { get; }

		[UserSelectionTextOption("CableLengthSsdLp", OptionStringDisplayTypes.HandleVisibleAsDropDown, false)]
		public TextOptionViewModel SsdLpCableLengthOption { get; set; }
		#endregion Properties

		#region Methods

		/// <summary>
		/// A null or empty result leaves the current antenna selection unchanged.
		/// </summary>
		private void ArticleSelectedAction(string selectedMlfb)
		{
			if (!string.IsNullOrEmpty(selectedMlfb))
			{
				AntennaOption.SelectedValue = selectedMlfb;
			}
		}

		protected override void OnOptionChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnOptionChanged(sender, e);
			// Both computed flags and the command state depend on option values, so they are
			// refreshed after every change.
			RefreshView();
		}

		public override void Refresh()
		{
			base.Refresh();
			RefreshView();
		}

		private void RefreshView()
		{
			// Re-evaluates the compare command's can-execute predicate against the current
			// available antenna values.
			ShowTechnicalCompareCommand.RaiseCanExecuteChanged();
			RaisePropertyChanged(() => AccessorySpyItemVisible);
			RaisePropertyChanged(() => CableSpyItemVisible);
		}

		#endregion Methods
	}
}
