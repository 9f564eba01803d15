namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image
{
  /// <summary>
  /// Undefined is the default value, 0.
  /// </summary>
  public enum ActionFieldsTypes
  {
    #region Public Fields

    Undefined,
    BackplaneBusPort

    #endregion Public Fields
  }
}
