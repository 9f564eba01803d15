namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image
{
  /// <summary>
  /// Undefined is the default value, 0.
  /// </summary>
  public enum ActionFieldsTypes
  {
    #region Public Fields

    Undefined,
    BackplaneBusPort,
    /// <summary>
    /// The action fields of a slot that actions (e.g. connections) are bound to.
    /// </summary>
    BindingActionsFields,
    /// <summary>
    /// The connections drawn between the action fields of a device.
    /// </summary>
    Connections

    #endregion Public Fields
  }
}
