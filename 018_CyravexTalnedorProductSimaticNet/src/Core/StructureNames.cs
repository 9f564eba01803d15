/*
 * Option names of the configurator model, grouped by page. The MainPage names serve as trigger
 * names and lookups, and FullyQualifiedMainPage joins root, page and option with dots.
 */
namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Core
{
  public struct StructureNames
  {
    public const string RootName = "SimaticNetSoftwareConfigurator";

    public struct FullyQualifiedMainPage
    {
      /// <summary>
      /// This evaluates to "SimaticNetSoftwareConfigurator.MainPage.Software"; renaming RootName or
      /// MainPage.Name changes every fully qualified value.
      /// </summary>
      public const string Software = RootName + "." + MainPage.Name + "." + MainPage.Software;
      public const string AllSoftware = RootName + "." + MainPage.Name + "." + MainPage.AllSoftware;
      public const string ExistingProcessors = RootName + "." + MainPage.Name + "." + MainPage.ExistingProcessors;
    }

    public struct MainPage
    {
      public const string Name = "MainPage";
      /// <summary>
      /// The constant's value is "ExistingIpc", not its field name, so text searches have to use
      /// the value.
      /// </summary>
      public const string ExistingCpIpc = "ExistingIpc";
      public const string Software = "Software";
      public const string AllSoftware = "AllSoftware";
      public const string ExistingProcessors = "ExistingProcessors";
      public const string Connection = "Connection";
      public const string SoftwareChosen = "SoftwareChosen";
      public const string SoftwareMlfb = "SoftwareMlfb";
      public const string SoftwareStatus = "SoftwareStatus";
      public const string ExistingProcessorMlfb = "ExistingProcessorMlfb";
      public const string ProcessorSoftware = "ProcessorSoftware";
    }
  }
}
