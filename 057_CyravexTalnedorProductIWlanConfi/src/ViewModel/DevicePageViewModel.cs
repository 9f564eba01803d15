/*
 * Builds the view model for the page named "DevicePage" from the core's model. The constructor
 * takes the "DeviceComposition" option group and the country option and wraps them in a
 * DeviceViewModel set to direct selection. CountryOption having a value decides whether that
 * composition is shown, and every option change re-announces the flag. Refresh and Reset are both
 * passed on to the composition, in opposite orders relative to the base.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model;
using System.ComponentModel;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel
{
	public class DevicePageViewModel : IwlanPageViewModelBase
	{
		#region Constructors

		public DevicePageViewModel(IUserSelectionConfiguratorCore core, ServiceWrapper serviceWrapper)
			: base(core, core.GetPage("DevicePage"), "IwlanConfigurator")
		{
			var deviceCompositionModel = GetOptionGroup("DeviceComposition");
			var countryOption = IwlanStructureHelper.GetCountryOption(Core.Model);

			// The composition gets the serviceWrapper handed in by the caller and the same
			// "DevicePage" name given to GetPage, so its options belong to this page's model.
			DeviceComposition = new DeviceViewModel(Core, serviceWrapper, deviceCompositionModel, countryOption, IwlanDeviceType.DirectSelection, "DevicePage");
		}

		#endregion Constructors

		#region Properties

		[UserSelectionBoolOption("AntennaConnectionCountWarning")]
		public YesNoOptionViewModel AntennaConnectionCountWarningOption { get; set; }

		[UserSelectionTextOption("Country", OptionStringDisplayTypes.HandleVisibleAsDropDown, true)]
		public TextOptionViewModel CountryOption { get; set; }

		public DeviceViewModel DeviceComposition { get; set; }

		/// <summary>
		/// Computed on each read, so a country choice alone decides it: with no country selected
		/// the composition is hidden.
		/// </summary>
		public bool IsDeviceCompositionVisible { get { return CountryOption.HasValue; } }

		[UserSelectionBoolOption("KeyPlugWarning")]
		public YesNoOptionViewModel KeyPlugWarningOption { get; set; }

		#endregion Properties

		#region Methods

		protected override void OnOptionChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnOptionChanged(sender, e);

			// The getter has no backing field that raises change notification, so it is re-raised
			// after the base has handled any option change.
			RaisePropertyChanged(() => IsDeviceCompositionVisible);
		}

		public override void Refresh()
		{
			base.Refresh();
			// The page's own options refresh before the composition.
			DeviceComposition.Refresh();
		}

		public override void Reset()
		{
			// The composition is reset before the page's own options, the reverse of the order in
			// Refresh.
			DeviceComposition.Reset();
			base.Reset();
		}

		#endregion Methods
	}
}
