namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Core
{
  /// <summary>
  /// IPC-Optionsenum
  /// Erweitern um, ggf. parametrisierte, Konstante
  /// </summary>
	public enum IpcOptionEnums
  {
    #region Public Fields

    /// <summary>
    /// Kinds of IPC option entry shown in the configurator.
    /// </summary>
    IpcTypeHeader,
    IpcParentOptionHeader,
    IpcSelectedOptionHeader,
    IpcOptionText,
    IpcInvalidOption

    #endregion Public Fields
  }
}
