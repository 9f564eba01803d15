/*
 * Device item with a label and a reference to its communication port interface.
 */
namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract
{
    internal interface ICommunicationPort : IDeviceItem
    {
        ICommunicationPortInterface CommunicationPortInterface { get; set; }

        string Label { get; set; }
    }
}
