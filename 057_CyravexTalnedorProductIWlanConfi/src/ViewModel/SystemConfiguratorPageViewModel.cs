/*
 * Page view model for "SystemConfiguratorPage", which holds the country, the internal country ISO
 * value and three yes/no needs options. The page reports errors for as long as no country is
 * selected. That error flag is re-announced after the base has handled each option change and
 * after each refresh.
 */
using System.ComponentModel;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel
{
	public class SystemConfiguratorPageViewModel : IwlanPageViewModelBase
	{
		#region Constructors

		public SystemConfiguratorPageViewModel(IUserSelectionConfiguratorCore core)
			: base(core, core.GetPage("SystemConfiguratorPage"), "IwlanConfigurator")
		{
		}

		#endregion Constructors

		#region Properties

		[UserSelectionTextOption("Country", OptionStringDisplayTypes.HandleVisibleAsDropDown, true)]
		public TextOptionViewModel CountryOption { get; set; }

		[UserSelectionTextOption("InternalCountryIso", OptionStringDisplayTypes.HandleVisibleAsLabeledValue)]
		public TextOptionViewModel InternalCountryIsoOption { get; set; }

		[UserSelectionBoolOption("NeedIpcfMc")]
		public YesNoOptionViewModel NeedIpcfMcOption { get; set; }

		[UserSelectionBoolOption("NeedRcoax")]
		public YesNoOptionViewModel NeedRcoaxOption { get; set; }

		[UserSelectionBoolOption("NeedRealTime")]
		public YesNoOptionViewModel NeedRealTimeOption { get; set; }

		/// <summary>
		/// Only CountryOption counts toward errors; the ISO value and the three needs options have
		/// no effect. For example, with no country chosen this is true whatever the other options
		/// hold.
		/// </summary>
		public override bool HasErrors { get { return !CountryOption.HasValue; } }

		#endregion Properties

		#region Methods

		protected override void OnOptionChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnOptionChanged(sender, e);
			// HasErrors is computed rather than stored, so bindings learn of a change only through
			// this explicit notification.
			RaisePropertyChanged(() => HasErrors);
		}

		public override void Refresh()
		{
			base.Refresh();
			// A refresh can change CountryOption without raising an option change, so the flag is
			// re-announced here as well.
			RaisePropertyChanged(() => HasErrors);
		}

		#endregion Methods
	}
}
