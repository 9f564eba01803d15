/*
 * Endpoint with only a settable ID and name; it is not a model base.
 */
namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract
{
    internal interface ILogicalEndpoint
    {
        string ID { get; set; }

        string Name { get; set; }
    }
}
