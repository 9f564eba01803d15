using System;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleSelector
{
  /// <summary>
  /// Schnittstelle zum Artikelauswahldialogmodul, das im Gegensatz ArticleSelectorTabModule als Dialog aufgemacht wird.
  /// Der Artikelauswahldialog dient zur Auswahl (das Artikel muss nicht geschlossen werden) und Anzeigung einen Artikels mit zugehörigen Parametern.
  /// </summary>
  public interface IArticleSelectorPresenter : IDisposable
  {
    #region Public Methods
    /// <summary>
    /// Opened as a dialog, so it is refreshed and reset by the caller, and disposed when it is no
    /// longer needed.
    /// </summary>
    void Refresh();
    void Reset();
    #endregion Public Methods
  }
}
