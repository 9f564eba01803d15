/*
 * Subnet model element that adds only a settable type string.
 */
namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract
{
    internal interface ISubnet : IModelBase
    {
        string Type { get; set; }
    }
}
