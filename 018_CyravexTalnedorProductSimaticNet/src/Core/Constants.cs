/*
 * Shared string values: text ids for the two software status labels, and the two connection values
 * that the actions compare against the Connection option.
 */
namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Core
{
  public static class Constants
  {
    public const string ConfiguratorIconPath = null;

    public const string SoftwareStatusSelectedId = "SimaticNetSoftwareConfigurator.SoftwareStatus.Selected";
    public const string SoftwareStatusNotSelectedId = "SimaticNetSoftwareConfigurator.SoftwareStatus.NotSelected";

    public const string ConnectionIndividually = "SimaticNetSoftwareConfigurator.Connection.Individually";
    public const string ConnectionWithDevice = "SimaticNetSoftwareConfigurator.Connection.WithDevice";
  }
}
