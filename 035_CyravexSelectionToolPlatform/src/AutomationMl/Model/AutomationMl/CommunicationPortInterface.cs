/*
 * Interface class for communication ports. It derives from the schema's InterfaceClassType rather
 * than the element base, so it has no typed attribute helpers; its constructor sets an empty
 * attribute array and its base class path.
 */
using System;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl
{
    [Serializable]
    [RefRoleClass("AutomationProjectConfigurationInterfaceClassLib/CommunicationPortInterface")]
    internal class CommunicationPortInterface : InterfaceClassType, ICommunicationPortInterface
    {
        public CommunicationPortInterface()
        {
            Attribute = new AttributeType[0];
            RefBaseClassPath = "AutomationProjectConfigurationInterfaceClassLib/CommunicationPortInterface";
        }
    }
}
