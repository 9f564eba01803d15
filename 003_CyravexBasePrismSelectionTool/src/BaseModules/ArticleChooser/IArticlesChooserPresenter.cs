using System;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ValueObjects;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser
{
  /// <summary>
  /// Schnittstelle zum Artikelchooser-Feature.
  /// Der Artikelchooser-Feature dient zur Auswahl einen Zielartikels und dazugehöriger Zubehörartikel für bereits vorhandene Lösung.
  /// </summary>
  public interface IArticlesChooserPresenter
  {
    #region Public Methods
    /// <summary>
    /// Schiebt den Fokus wieder auf das Hauptartikel (der zu ersetzende Artikel).
    /// </summary>
    /// <param name="mlfb">
    /// Mlfb der Hauptartikel.
    /// </param>
    void SelectMainArticle(string mlfb);
    /// <summary>
    /// Refresh and Reset form the common lifecycle pair of the presenters in these modules.
    /// </summary>
    void Refresh();
    void Reset();
    #endregion Public Methods

    #region Events
    /// <summary>
    /// Aborted carries no result; Finished hands the chosen articles over as an
    /// ArticleChooserResult.
    /// </summary>
    event Action Aborted;
    event Action<ArticleChooserResult> Finished;
    #endregion Events
  }
}
