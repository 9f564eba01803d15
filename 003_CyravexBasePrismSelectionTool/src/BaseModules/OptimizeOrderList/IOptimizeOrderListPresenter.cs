using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model.ValueObjects;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OptimizeOrderList
{
  /// <summary>
  /// Schnittstelle für das Projektbestellliste-Optimierungsfeature.
  /// Darüber lässt sich das Feature anzeigen.
  /// Das Feature ist dazu gedacht, Alternativvorschläge für die Bestellliste anzubieten, die sich
  /// dadurch auszeichnen, dass sie aus weniger Bestellpositionen als die aktuelle bestehen.
  /// So könnten etwa Einzelartikel, die auch in Kombination als Baugruppe vorliegen, so dass weniger
  /// Einzelartikelpositionen auf der Liste stehen. Ein anderes Beispiel wäre wenn zwei Artikel als
  /// Einzelartikel ausgewählt wurden, diese Artikel jedoch auch als Artikelset enthalten sind. 
  /// </summary>
  public interface IOptimizeOrderListPresenter
  {
    #region Public Properties

    /// <summary>
    /// Gibt die Optimierungsvorschläge für die aktuelle Bestellliste zurück.
    /// </summary>
    IList<OrderItem> OptimizedOrderItems { get; }
    #endregion Public Properties

    #region Public Methods

    /// <summary>
    /// Führt alle ausgewählten Bestellpositionsoptimierungen aus.
    /// </summary>
    void ExecuteSelectedOptimizations();
    /// <summary>
    /// Refresh and Reset, alongside ExecuteSelectedOptimizations.
    /// </summary>
    void Refresh();
    void Reset();
    #endregion Public Methods
  }
}
