/*
 * Contract for the modern catalog presenter, combining view model, disposal, refresh and reset.
 * ShowPopup returns a CatalogResult directly, while CatalogFinished and CatalogCanceled report the
 * outcome to subscribers.
 */
using System;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern
{
  public interface ICatalogPresenter : IViewModelBase, IDisposable, IRefreshable, IResetable
  {
    #region Public Methods
    CatalogResult ShowPopup(string popupTitleId = null, Type catalogPopupViewType = null);
    #endregion Public Methods

    #region Events
    #region Public Events
    event Action CatalogCanceled;
    event Action<CatalogResult> CatalogFinished;
    #endregion Public Events
    #endregion Events
  }
}
