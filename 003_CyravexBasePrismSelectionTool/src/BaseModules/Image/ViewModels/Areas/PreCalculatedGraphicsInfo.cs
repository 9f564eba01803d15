/*
 * Wraps a graphic view model together with a precomputed layout box: its position and size as (x,
 * y) and (width, height) tuples, a stacking ZIndex, and the network components to draw on it. If
 * the wrapped model has no graphic dimensions, they are looked up in a cache. Setting Rotate swaps
 * width and height, and MoveRotatedDown then shifts the item down by its new width.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ViewModels.Areas
{
  public class PreCalculatedGraphicsInfo : ViewModelBase
  {
    #region Fields

    private readonly GraphicBaseViewModel _wrappedViewModel;
    private bool _rotate;
    
    #endregion

    #region Constructors

    public PreCalculatedGraphicsInfo(GraphicBaseViewModel vm, double x, double y, double width, double height)
    {
      _wrappedViewModel = vm;
      // A null component list becomes an empty sequence, so HasNetworkComponents and
      // AddNetworkComponents can use it without null checks.
      this.NetworkComponents = this._wrappedViewModel.NetworkComponents ?? Enumerable.Empty<GraphicBaseViewModel>();
      GraphicSource = _wrappedViewModel.GraphicSource;
      Position = new Tuple<double, double>(x, y);
      Size = new Tuple<double, double>(width, height);
      this.GraphicHeight = vm.GraphicHeight;
      this.GraphicWidth = vm.GraphicWidth;
      // If either dimension is missing, both are replaced from the cache, keyed by the source as a
      // string; a non-string source is passed as null.
      if ( this.GraphicWidth == null || this.GraphicHeight == null )
      {
        Tuple<int, int> dimension = GraphicsDimensionsCache.GetImageDimension(vm.GraphicSource as string);
        GraphicWidth = dimension.Item1;
        GraphicHeight = dimension.Item2;
      }
    }
    #endregion

    #region Properties

    public double Bottom => Top + Size.Item2;

    public double? GraphicHeight { get; set; }
    public object GraphicSource { get; }
    public double? GraphicWidth { get; set; }
    public bool HasNetworkComponents => this.NetworkComponents.Any();
    
    public double Left => Position.Item1;

    public IEnumerable<GraphicBaseViewModel> NetworkComponents { get; private set; }

    public double NetworkComponentsScaling { get; set; }

    public Tuple<double, double> Position { get; set; }
    
    public double Right => Left + Size.Item1;

    public bool Rotate
    {
      get
      {
        return _rotate;
      }
      set
      {
        // Width and height swap only when the flag actually changes, so setting the same value
        // twice leaves Size alone; e.g. (40, 10) becomes (10, 40) when rotation is turned on and
        // returns to (40, 10) when it is turned off.
        if (_rotate != value)
        {
          Size = new Tuple<double, double>(Size.Item2, Size.Item1);
        }
        _rotate = value;
      }
    }
    public Tuple<double, double> Size { get; set; }

    public double Top => Position.Item2;

    public GraphicBaseViewModel WrappedViewModel => _wrappedViewModel;

    public int ZIndex { get; set; }
    #endregion

    #region Public Methods

    public void AddNetworkComponents(IEnumerable<GraphicBaseViewModel> networkComponents)
    {
      // The new components are appended after any existing ones rather than replacing them.
      NetworkComponents = NetworkComponents.Concat(networkComponents);
    }

    public void ClearNetworkComponents()
    {
      NetworkComponents = Enumerable.Empty<GraphicBaseViewModel>();
      ZIndex = -1;
    }

    public void MoveRotatedDown()
    {
      // After rotation, Size.Item1 holds the pre-rotation height; e.g. at (5, 20) with Size (10,
      // 40) after rotation, the position becomes (5, 30).
      Position = new Tuple<double, double>(Position.Item1, Position.Item2 + Size.Item1);
    }
    #endregion
  }
}
