/*
 * Read-only name and value pair; the value is an untyped object.
 */
namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract
{
    internal interface IAttribute
    {
        string Name { get; }

        object Value { get; }
    }
}
