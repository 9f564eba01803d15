/*
 * Kinds of graphic area with fixed numbers; Others is 999, which leaves a gap after Rack = 5.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image
{
  public enum AreaTypes
  {
    #region Public Fields

    Accessory = 0,
    ActionField = 1,
    Port = 2,
    NetworkInterface = 3,
    Slot = 4,
    Rack = 5,
    Others = 999

    #endregion Public Fields
  }
}
