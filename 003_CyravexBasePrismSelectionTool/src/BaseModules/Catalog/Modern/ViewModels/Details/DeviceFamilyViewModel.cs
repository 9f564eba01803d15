using System;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Business.SelectionTool.Model;

// ReSharper disable once CheckNamespace

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details
{
  /// <summary> View model that handles device familes in hierarchical and catalog order. </summary>
  internal class DeviceFamilyViewModel : FolderViewModel
  {
    private IGraphicPresenterArea _imagePresenter;

    /// <summary>
    ///   Main constructor where the catalog item related to this view model and everything
    ///   model relyies on.
    /// </summary>
    /// <param name="catalogItem"> Catalog item.</param>
    /// <param name="metaInfos"> Meta infos which are used across catalog view models.</param>
    public DeviceFamilyViewModel(CatalogItem catalogItem, CatalogMetaInfos metaInfos)
      : base(catalogItem, metaInfos)
    {
    }

    /// <inheritdoc />
    public override IGraphicPresenterArea ImagePresenter
    {
      get
      {
        // The presenter is built on first access and reused. After Dispose sets it to null, the
        // next access builds a new one.
        if(_imagePresenter != null)
          return _imagePresenter;

        var graphicMetaInfos = new GraphicMetaInfos(ProductService, Logger, ImageTypes.DeviceFamily);
        _imagePresenter = GraphicPresenterFactory.GetGraphicPresenter(CatalogItem.Id, graphicMetaInfos, null);

        return _imagePresenter;
      }
    }

    /// <inheritdoc />
    public override Boolean IsPreSelect
    {
      get => base.IsPreSelect;
      protected set
      {
        // Stored before selecting, so the mark reads true while the selection runs.
        base.IsPreSelect = value;

        if(!value)
          // If IsPreSelect is false there is nothing more to be done.
          return;

        // Device families shall just be automatically selected when necessary.
        SelectItemCommand?.Execute(this).Wait();
        // Execute(...).Wait() blocks, so this runs only after the selection finishes. The mark is
        // then cleared so each true assignment selects the entry once.
        base.IsPreSelect = false;
      }
    }

    /// <inheritdoc />
    public override void Dispose()
    {
      base.Dispose();

      _imagePresenter?.Dispose();
      _imagePresenter = null;
    }
  }
}
