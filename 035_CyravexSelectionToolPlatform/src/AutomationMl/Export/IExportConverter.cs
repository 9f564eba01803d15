/*
 * Contract for turning a selection-tool device into an AutomationML Device and its DeviceItems,
 * optionally including accessories.
 */
using System.Collections.Generic;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using TstDevice = Cyravex.Business.SelectionTool.Model.Device;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Export
{
    internal interface IExportConverter
    {
        Device CreateDevice(TstDevice device);

        IEnumerable<DeviceItem> GetDeviceItems(TstDevice device, bool exportAccessories);
    }
}
