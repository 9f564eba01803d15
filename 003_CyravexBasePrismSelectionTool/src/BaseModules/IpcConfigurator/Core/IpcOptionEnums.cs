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
    IpcInvalidOption,

    /// <summary>
    /// Kinds of bound value whose text the option text converter builds.
    /// </summary>
    ProductTypeNameItem,
    TOtherFeatures,
    TOptionByOptionItem,
    TCardItem,
    OptionsValues

    #endregion Public Fields
  }
}
