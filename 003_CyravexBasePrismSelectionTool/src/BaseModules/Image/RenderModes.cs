/*
 * Rendering modes for graphics; Lazy is the default value 0.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image
{
  public enum RenderModes
  {
    #region Public Fields

    Lazy,
    Complete,
    XamlTree

    #endregion Public Fields
  }
}
