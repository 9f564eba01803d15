/*
 * Logical endpoint interface class, built on the schema's InterfaceClassType with an empty
 * attribute array and a base class path that matches its RefRoleClass marker; it adds no
 * properties.
 */
using System;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl
{
    [Serializable]
    [RefRoleClass("CommunicationInterfaceClassLib/LogicalEndPoint")]
    internal class LogicalEndpoint : InterfaceClassType, ILogicalEndpoint
    {
        public LogicalEndpoint()
        {
            Attribute = new AttributeType[0];
            RefBaseClassPath = "CommunicationInterfaceClassLib/LogicalEndPoint";
        }
    }
}
