using System;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern
{
  /// <summary>
  /// Creates the catalog presenter for one catalog run.
  /// </summary>
  public static class CatalogPresenterFactory
  {
    #region Public Methods
    /// <summary>
    /// The presenter starts at the root item of the meta infos and pre-selects their item.
    /// </summary>
    public static ICatalogPresenter GetCatalogPresenter(CatalogMetaInfos metaInfos)
    {
      if (metaInfos == null)
      {
        throw new CatalogPresenterException("Could not load CatalogMetaInfos", new ArgumentNullException(nameof(metaInfos)));
      }

      return new MasterViewModel(metaInfos);
    }
    #endregion Public Methods
  }
}
