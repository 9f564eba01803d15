/*
 * Model element for a device that adds a comment and a type identifier.
 */
namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract
{
    internal interface IDevice : IModelBase
    {
        string Comment { get; set; }

        string TypeIdentifier { get; set; }
    }
}
