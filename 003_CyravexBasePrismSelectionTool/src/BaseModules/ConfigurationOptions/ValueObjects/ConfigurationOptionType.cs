namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions.ValueObjects
{
  /// <summary>
  /// The place where a configuration option is shown; Hidden means it is not shown.
  /// </summary>
  public enum ConfigurationOptionType
  {
    #region Public Fields
    ModuleConfigurationOption,
    ConfigurationSelection,
    ConfigurationOptionEditorPopup,
    Hidden,
    /// <summary>
    /// The options of a device under configuration control, switched on or off for the device.
    /// </summary>
    Simple,
    /// <summary>
    /// The options of a device without configuration control, switched on or off for the device.
    /// </summary>
    Cascading,
    Product,
    Classification,
    ConfigurationEditor
    #endregion Public Fields
  }
}
