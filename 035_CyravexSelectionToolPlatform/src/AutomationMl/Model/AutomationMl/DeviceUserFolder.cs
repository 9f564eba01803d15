/*
 * User folder element carrying only the DeviceUserFolder role class path and empty attribute and
 * child arrays. It adds no typed properties, so its contents are reached through the inherited
 * Attributes and Elements.
 */
using System;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl
{
    [Serializable]
    [RefRoleClass("AutomationProjectConfigurationRoleClassLib/DeviceUserFolder")]
    internal class DeviceUserFolder : AutomationMlModelBase, IDeviceUserFolder
    {
        public DeviceUserFolder()
        {
            Attribute = new AttributeType[0];
            SupportedRoleClass = new[]
            {
                new SystemUnitClassTypeSupportedRoleClass
                {
                    RefRoleClassPath = "AutomationProjectConfigurationRoleClassLib/DeviceUserFolder"
                }
            };
            InternalElement = new InternalElementType[0];
        }
    }
}
