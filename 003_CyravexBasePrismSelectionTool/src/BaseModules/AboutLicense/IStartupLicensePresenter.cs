/*
 * Extends the about/license presenter contract with the startup-only shortcut choice and a
 * notification raised when license consent changes.
 */
using System;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AboutLicense
{
  public interface IStartupLicensePresenter : IAboutLicensePresenter
  {
  	#region Public Properties

    bool ShouldCreateShortcut { get; }

  	#endregion Public Properties

    #region Events

    event Action LicenseConsideredChanged;

    #endregion Events
	}
}
