/*
 * Keys for graphic area properties; Undefined is last, so default(AreaPropertyKeys) is X, not
 * Undefined.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image
{
  public enum AreaPropertyKeys
  {
    #region Public Fields

    X,
    Y,
    Width,
    Height,
    Orientation,
    SlotOrientation,
    SlotId,
    RackMargin,
    ActionFieldType,
    ActionFieldHexColor,
    ActionFieldUsable,
    Undefined

    #endregion Public Fields
  }
}
