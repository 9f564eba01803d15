/*
 * Configurator modes with explicit numbers; Standard is 0 and therefore the default, while Debug
 * is 99, outside the 0–4 range.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ValueObjects
{
  public enum ConfiguratorModes
  {
    #region Public Fields
    Debug = 99,
    Preview = 2,
    Standard = 0,
    WithFixPriceChange = 1,
    List = 3,
    TechnicalCheck = 4
    #endregion Public Fields
  }
}
