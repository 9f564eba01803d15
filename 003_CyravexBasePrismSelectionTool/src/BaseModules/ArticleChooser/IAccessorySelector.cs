using System;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser
{
  /// <summary>
  /// Stellt einen Accessoireselektor dar. Der Accessoireselektor haelt die Auswahlzustaende des Nutzers und dessen Aenderungen fest.
  /// </summary>
  public interface IAccessorySelector
  {
    #region Public Methods

    /// <summary>
    /// Tells whether the current selection may be applied.
    /// </summary>
    bool ApplySelectionCommandCanExecute();
    void Refresh();
    #endregion Public Methods

    #region Events

    /// <summary>
    /// Raised when the user's selection state changes.
    /// </summary>
    event Action SelectionChanged;

    #endregion Events
  }
}
