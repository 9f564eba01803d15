namespace Cyravex.Base.Prism.SelectionTool.BaseModules.MallLogin
{
  /// <summary>
  /// Gibt den Zustand der Anmelde 
  /// </summary>
  public enum LoginStatus
  {
    #region Public Fields
    /// <summary>
    /// Zustand der Anmeldung beim ersten Start (noch keine Anmeldeversuch getätigt).
    /// </summary>
    Default,
    /// <summary>
    /// Autorisierung erfolgreich beendet.
    /// </summary>
    Success,
    /// <summary>
    /// Autorisierung fehlgeschlagen.
    /// </summary>
    Failed,
    /// <summary>
    /// Anmeldung wird gerade versucht (ist in Arbeit) (nur passwort).
    /// </summary>
    Verifying
    #endregion Public Fields
  }
}
