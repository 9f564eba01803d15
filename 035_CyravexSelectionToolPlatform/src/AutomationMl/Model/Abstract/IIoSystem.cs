/*
 * Model element for an IO system that also carries an integer number.
 */
namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract
{
    internal interface IIoSystem : IModelBase
    {
        int Number { get; set; }
    }
}
