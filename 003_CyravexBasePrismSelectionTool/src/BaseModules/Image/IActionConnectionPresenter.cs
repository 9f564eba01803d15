/*
 * Disposable presenter for one drawn connection, with settable start and end coordinates, path
 * data and a background string.
 */
using System;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image
{
  public interface IActionConnectionPresenter : IDisposable
  {
    #region Public Properties
    string ConnectionBackground { get; set; }
    double EndX { get; set; }
    double EndY { get; set; }
    string PathData { get; set; }
    double StartX { get; set; }
    double StartY { get; set; }
    #endregion Public Properties
  }
}
