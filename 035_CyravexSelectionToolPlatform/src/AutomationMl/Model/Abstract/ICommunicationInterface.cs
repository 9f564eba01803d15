/*
 * Device item that also carries a settable label.
 */
namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract
{
    internal interface ICommunicationInterface : IDeviceItem
    {
        string Label { get; set; }
    }
}
