using System;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern
{
  /// <summary>
  /// Creates the catalog presenter for one catalog run from its meta information.
  /// </summary>
  public static class CatalogPresenterFactory
  {
    public static ICatalogPresenter GetCatalogPresenter(CatalogMetaInfos metaInfos)
    {
      if (metaInfos == null)
      {
        throw new ArgumentNullException(nameof(metaInfos));
      }

      return new MasterViewModel(metaInfos);
    }
  }
}
