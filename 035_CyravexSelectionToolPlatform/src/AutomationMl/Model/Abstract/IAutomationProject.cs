/*
 * AutomationML project element that adds settable project information, manufacturer, revision and
 * sign strings to the shared model base.
 */
namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract
{
    internal interface IAutomationProject : IModelBase
    {
        string ProjectInformation { get; set; }

        string ProjectManufacturer { get; set; }

        string ProjectRevision { get; set; }

        string ProjectSign { get; set; }
    }
}
