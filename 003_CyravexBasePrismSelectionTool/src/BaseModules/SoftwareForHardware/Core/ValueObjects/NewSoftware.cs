namespace Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Core.ValueObjects
{
    /// <summary>
    /// Software type that can be created for the device. The text ids are read on demand, since
    /// only the displayed types have one.
    /// </summary>
    public class NewSoftware : BaseItem
    {
        public NewSoftware(string deviceType) : base(deviceType)
        {
        }

        public override string Name => DeviceType;

        public string SoftwareDeviceTextId => SoftwareSelectorHelper.GetTextIdForSoftwareDevice(DeviceType);

        public string SoftwareTypeTextId => SoftwareSelectorHelper.GetTextIdForSoftwareType(DeviceType);
    }
}
