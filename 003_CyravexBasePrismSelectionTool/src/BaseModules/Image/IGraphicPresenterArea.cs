/*
 * Contract for a rendered graphic area that forms a tree. Each area exposes its action fields, its
 * network components and an observable collection of sub-areas, and each of these is itself an
 * IGraphicPresenterArea. Position and size are pairs of relative values, and HasImage is the only
 * settable member.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Windows;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image
{
  public interface IGraphicPresenterArea : IGraphicPresenter, IDisposable
  {
    #region Public Properties
    IEnumerable<IGraphicPresenterArea> ActionFields { get; }
    /// <summary>Position des Bereichs, in relativen Größenangaben.</summary>
    Tuple<double, double> AreaPosition { get; }
    /// <summary>Größe des Bereichs, in relativen Größenangaben.</summary>
    Tuple<double, double> AreaSize { get; }
    RenderedGraphicProperties GraphicProperties { get; }
    bool HasImage { get; set; }
    string ImageId { get; }
    bool IsEmptyGraphic { get; }
    IIdentifiable<string> GetIdentifiable();
    IEnumerable<IGraphicPresenterArea> GetNetworkComponents();
    ObservableCollection<IGraphicPresenterArea> SubImageAreas { get; }
    #endregion Public Properties
  }
}
