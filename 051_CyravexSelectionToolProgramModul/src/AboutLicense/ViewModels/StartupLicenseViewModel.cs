/*
 * Popup view model shown at application startup whose OK button stays disabled until
 * AppSettings.LicenseConsidered is true. Refresh asks AboutLicensePresenterFactory for a startup
 * presenter and subscribes to its LicenseConsideredChanged event, which makes the OK command query
 * its can-execute state again. OK switches on AutoUpdate and may create a desktop shortcut; Cancel
 * clears LicenseConsidered. Reset unsubscribes and drops the presenter.
 */
using System;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AboutLicense;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AboutLicense.ValueObjects;
using Cyravex.Reflection;
using Cyravex.SelectionTool.Program.Modules.AboutLicense.Core;
using Cyravex.Windows.Prism.Popup;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Program.Modules.AboutLicense.ViewModels
{
	public class StartupLicenseViewModel : BasePopupViewModel
	{
		public const string ApplikationModuleName = "StartupLicense";

		private readonly ServiceWrapper _serviceWrapper;

		public StartupLicenseViewModel(ServiceWrapper serviceWrapper)
		{
			_serviceWrapper = serviceWrapper;
		}

		/// <summary>
		/// Null before the first Refresh, after Reset, or when the factory result is not an
		/// IStartupLicensePresenter; every use checks for null.
		/// </summary>
		public IStartupLicensePresenter ContentPresenter { get; set; }

		#region command methods

		private void CreateApplicationShortcut()
		{
			var appAsm = AssemblyHelper.GetEntryAssembly();
			try
			{
				// The shortcut takes the entry assembly's title as its name and its location as
				// the target; any exception is logged and swallowed, so the OK handling still
				// completes.
				_serviceWrapper.ShortcutService.CreateShortcutOnDesktop(appAsm.GetAssemblyTitle(), appAsm.Location);
			}
			catch (Exception ex)
			{
				_serviceWrapper.Logger.Error(ex, this);
			}
		}

		#endregion

		#region navigation methods

		private void Init()
		{
			// Builds a new presenter on every Refresh, with IsApplicationStartup set to true; the
			// as cast leaves ContentPresenter null, so no event gets hooked, if the result has
			// another type.
			var presenter = AboutLicensePresenterFactory.GetPresenter(new AboutLicenseMetaInfos
				{
					// AppSettings
					AppSettings = _serviceWrapper.AppSettings,
					CommercialService = _serviceWrapper.CommercialService,
					EditionsService = _serviceWrapper.EditionsService,
					IsApplicationStartup = true,

					// infos needed for LicensePresenter
					LocaleAppComponent = _serviceWrapper.LocaleAppComponent,
					ProductService = _serviceWrapper.ProductService,
					ShortcutService = _serviceWrapper.ShortcutService,
					StatisticsService = _serviceWrapper.StatisticsService,
					TextProvider = _serviceWrapper.TextAppComponent,
					Logger = _serviceWrapper.Logger
				}) as IStartupLicensePresenter;

			ContentPresenter = presenter;
		}
		#endregion

		#region ICommandHandler

		protected override void OnCancelCommandExecute()
		{
			// Cleared before the base cancel handling, so the licence has to be accepted again on
			// the next startup popup.
			_serviceWrapper.AppSettings.LicenseConsidered = false;

			base.OnCancelCommandExecute();
		}

		/// <summary>
		/// Makes the OK button query OnOkCommandCanExecute again; this depends on OkCommand being a
		/// DelegateCommandBase, and a null OkCommand is skipped.
		/// </summary>
		private void OnLicenseConsideredChanged()
		{
			((DelegateCommandBase)(OkCommand))?.RaiseCanExecuteChanged();
		}

		protected override bool OnOkCommandCanExecute()
		{
			return _serviceWrapper.AppSettings.LicenseConsidered;
		}

		protected override void OnOkCommandExecute()
		{
			// Set on every OK, whether or not a presenter exists.
			_serviceWrapper.AppSettings.AutoUpdate = true;

			if(ContentPresenter != null && ContentPresenter.ShouldCreateShortcut)
			{
				CreateApplicationShortcut();
			}

			base.OnOkCommandExecute();
		}

		public override void Refresh()
		{
			// send refresh to base first
			base.Refresh();

			// Init must run before RegistEvents, so that the handler gets attached to the newly
			// created presenter.
			Init();
			RegistEvents();
		}

		protected sealed override void RegistEvents()
		{
			base.RegistEvents();

			if (ContentPresenter != null)
			{
				ContentPresenter.LicenseConsideredChanged += OnLicenseConsideredChanged;
			}
		}

		public override void Reset()
		{
			// Unsubscribing has to happen before ContentPresenter is cleared, otherwise the
			// handler could no longer be removed from the old presenter.
			UnregistEvents();
			ContentPresenter = null;
			base.Reset();
		}

		protected override void UnregistEvents()
		{
			if (ContentPresenter != null)
			{
				ContentPresenter.LicenseConsideredChanged -= OnLicenseConsideredChanged;
			}

			base.UnregistEvents();
		}

		#endregion
	}
}
