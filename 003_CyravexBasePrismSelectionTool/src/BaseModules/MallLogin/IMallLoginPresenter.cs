using System;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.MallLogin
{
  /// <summary>
  /// Schnittstelle des MallLogin-Module.
  /// Das MallLogin-Module dient zur Anmeldung eines Benutzers mit vorhandenen Mall-Account.
  /// Liefert auch die Funktionalitaet Mall-Account selbst zu erstellen. 
  /// </summary>
  public interface IMallLoginPresenter : IDisposable
  {
    #region Public Methods

    /// <summary>
    /// Setzt das Login-Formular zurueck, sodass alle Felder - Benutzername, Passwort - geleert sind.
    /// </summary>
    void Refresh();
    #endregion Public Methods
  }
}
