/*
 * Slot orientations, with Vertical as the default value 0.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image
{
  public enum SlotOrientations
  {
    #region Public Fields

    Vertical,
    Horizontal

    #endregion Public Fields
  }
}
