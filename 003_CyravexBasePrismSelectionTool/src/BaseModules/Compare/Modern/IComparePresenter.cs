/*
 * Contract for the modern compare presenter; subscribers to UseCompareItem receive the CatalogItem
 * chosen from the comparison.
 */
using System;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern
{
  public interface IComparePresenter: IViewModelBase, IDisposable, IRefreshable, IResetable
  {
    #region Events
    #region Public Events
    event Action<CatalogItem> UseCompareItem;
    #endregion Public Events
    #endregion Events
  }
}
