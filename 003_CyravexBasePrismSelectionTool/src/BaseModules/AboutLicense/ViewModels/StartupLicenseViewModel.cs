/*
 * Startup variant of the about/license view model. It adds a license consent flag stored directly
 * in app settings and a shortcut-creation flag held only in this instance. Constructing it turns
 * on the AutoUpdate setting.
 */
using System;
using System.Linq.Expressions;
using Cyravex.Base.Prism.SelectionTool.AppComponent;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AboutLicense.ValueObjects;
using Cyravex.Base.Settings;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AboutLicense.ViewModels
{
	public class StartupLicenseViewModel : AboutLicenseViewModel, IStartupLicensePresenter
	{
		#region Members

		private readonly AboutLicenseMetaInfos _metaInfos;
    private bool _shouldCreateShortcut;

		#endregion Members

		#region Constructor

		public StartupLicenseViewModel(AboutLicenseMetaInfos metaInfos) : base(metaInfos)
		{
			_metaInfos = metaInfos;
			// This runs on every construction, so AutoUpdate is true once the startup view model
			// exists, whatever its earlier value was.
			_metaInfos.AppSettings.AutoUpdate = true;
		}

		#endregion Constructor

		#region Public Properties

		/// <summary>
		/// Zustimmungsstatus zur Anwendung setzen/abfragen
		/// </summary>
		public bool LicenseConsidered
		{
			get
			{
				return _metaInfos.AppSettings.LicenseConsidered;
			}
			set
			{
				_metaInfos.AppSettings.LicenseConsidered = value;
				RaisePropertyChanged(() => LicenseConsidered);
        // It is raised after PropertyChanged on every set, even when the value is unchanged, so
        // subscribers are notified on each assignment.
        LicenseConsideredChanged?.Invoke();
			}
		}

    public bool ShouldCreateShortcut
    {
      get { return _shouldCreateShortcut; }
      set
      {
        // An unchanged value returns early, so no PropertyChanged is raised for it.
        if (_shouldCreateShortcut.Equals(value))
          return;
        _shouldCreateShortcut = value;
        RaisePropertyChanged(() => ShouldCreateShortcut);
      }
    }

		#endregion Public Properties

    public event Action LicenseConsideredChanged;
  }
}
