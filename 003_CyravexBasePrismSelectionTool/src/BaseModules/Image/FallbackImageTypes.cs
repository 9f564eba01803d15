/*
 * Kinds of placeholder image; IGraphicService.GetEmptyGraphicInfo takes one of them.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image
{
  public enum FallbackImageTypes
  {
    #region Public Fields

    Article,
    Device,
    Unknown

    #endregion Public Fields
  }
}
