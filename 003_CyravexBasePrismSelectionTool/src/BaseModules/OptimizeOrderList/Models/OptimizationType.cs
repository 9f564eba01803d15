/*
 * Internal kinds of order list optimization, with Device as the default value 0.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OptimizeOrderList.Models
{
  internal enum OptimizationType
  {
    #region Public Fields
    Device,
    Singles,
    Mixed
    #endregion Public Fields
  }
}
