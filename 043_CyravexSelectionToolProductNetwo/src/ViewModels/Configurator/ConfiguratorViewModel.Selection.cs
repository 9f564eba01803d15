using System.Linq;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.Configurator
{
    public partial class ConfiguratorViewModel
    {
        /// <summary>
        /// Moves the other selected devices by the distance the dragged device moved from its stored
        /// position, e.g. a drag from (100, 50) to (130, 40) moves every other selected device 30
        /// right and 10 up. The others do not report their own move, so it is not passed on again.
        /// </summary>
        private void MoveOtherSelectedDevices(Device movedDevice)
        {
            var movedViewModel = NetworkComponents.OfType<DeviceViewModel>().FirstOrDefault(viewModel => viewModel.Device == movedDevice);
            if (null == movedViewModel || !movedViewModel.IsSelected)
            {
                return;
            }

            var movedProperties = _configuratorCore.GetNetworkProperties(movedDevice);
            var deltaX = movedViewModel.X - (movedProperties.X ?? 0);
            var deltaY = movedViewModel.Y - (movedProperties.Y ?? 0);

            var otherSelectedDevices = _configuratorCore.SelectedObjects.OfType<Device>().Where(device => device != movedDevice).ToList();
            foreach (var deviceViewModel in NetworkComponents.OfType<DeviceViewModel>().Where(viewModel => otherSelectedDevices.Contains(viewModel.Device)).ToList())
            {
                var properties = _configuratorCore.GetNetworkProperties(deviceViewModel.Device);
                deviceViewModel.NotifyPositionChanged = false;
                deviceViewModel.X = (properties.X ?? 0) + deltaX;
                deviceViewModel.Y = (properties.Y ?? 0) + deltaY;
                deviceViewModel.NotifyPositionChanged = true;
                _configuratorCore.UpdateRegionForChangedPosition(deviceViewModel.Device, this);
            }
        }
    }
}
