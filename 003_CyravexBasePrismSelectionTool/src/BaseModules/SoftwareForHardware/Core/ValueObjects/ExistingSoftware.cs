using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Core.ValueObjects
{
    /// <summary>
    /// Software device that already exists in the solution.
    /// </summary>
    public class ExistingSoftware : BaseItem
    {
        public ExistingSoftware(Device device) : base(device.DeviceTypeId)
        {
            Device = device;
        }

        public Device Device { get; }

        public override string Name => Device.Name;
    }
}
