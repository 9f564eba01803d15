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
    Product,
    Classification
    #endregion Public Fields
  }
}
