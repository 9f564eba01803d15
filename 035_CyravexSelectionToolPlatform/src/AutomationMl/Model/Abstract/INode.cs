/*
 * Network node element that holds its device number, IP protocol selection, network address,
 * subnet mask and type, all as strings.
 */
namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract
{
    internal interface INode : IModelBase
    {
        string DeviceNumber { get; set; }

        string IpProtocolSelection { get; set; }

        string NetworkAddress { get; set; }

        string SubnetMask { get; set; }

        string Type { get; set; }
    }
}
