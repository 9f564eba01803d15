/*
 * Model element for one item of a device, with a built-in flag, an integer position number,
 * firmware, type and designation data.
 */
namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract
{
    internal interface IDeviceItem : IModelBase
    {
        bool BuiltIn { get; set; }

        string Comment { get; set; }

        string DeviceItemType { get; set; }

        string PlantDesignation { get; set; }

        string FirmwareVersion { get; set; }

        int PositionNumber { get; set; }

        string TypeIdentifier { get; set; }

        string TypeName { get; set; }
    }
}
