/*
 * Rack kinds; Unknown is first and is therefore the default value.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image
{
  public enum RackTypes
  {
    #region Public Fields

    Unknown,
    Rail,
    Switch,
    CentralRack,
    ExtensionRack,
    PanelControlRack

    #endregion Public Fields
  }
}
