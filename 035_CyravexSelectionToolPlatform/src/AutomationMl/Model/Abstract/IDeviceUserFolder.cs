namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract
{
    /// <summary>
    /// Folder grouping devices and further folders; its content is read through Elements.
    /// </summary>
    internal interface IDeviceUserFolder : IModelBase
    {
    }
}
