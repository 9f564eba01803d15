namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ShareProject
{
  /// <summary>
  /// Constants of the share project module.
  /// </summary>
  public static class ShareProjectConstants
  {
    /// <summary>
    /// Where the share button stands and how it draws itself.
    /// </summary>
    public enum VisualizationMode
    {
      IconButton,
      IconButtonWithText,
      ControlCenter,
      SaveAndLoad,
      WithSend
    }
  }
}
