/*
 * String constants for internal link types, one for each logical endpoint kind (node, subnet,
 * interface and IO system) plus the communication port interface.
 */
namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl
{
    internal struct InternalLinkTypes
    {
        public const string Node = "LogicalEndPoint_Node";
        public const string Subnet = "LogicalEndPoint_Subnet";
        public const string Interface = "LogicalEndPoint_Interface";
        public const string IoSystem = "LogicalEndPoint_IoSystem";
        public const string Port = "CommunicationPortInterface";
    }
}
