/*
 * Orientation values for a graphic area: eight directions clockwise from Top, followed by
 * Horizontal and Vertical.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image
{
  public enum AreaOrientations
  {
    #region Public Fields

    Top,
    TopRight,
    Right,
    BottomRight,
    Bottom,
    BottomLeft,
    Left,
    TopLeft,
    Horizontal,
    Vertical

    #endregion Public Fields
  }
}
