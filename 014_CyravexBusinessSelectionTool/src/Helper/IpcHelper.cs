/*
 * Tells whether a device type id belongs to the Ipc device family.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Business.SelectionTool.Helper
{
    public static class IpcHelper
    {
        public static bool IsIpc(IProductService productService, string deviceTypeId)
        {
            // Searches device types across all public editions rather than only the current
            // project's, matching the type name exactly.
            return productService.GetDeviceTypes(new DeviceFamily("Ipc"), EditionsFilterMode.AllPublicEditions).Any(ipc => ipc.Name == deviceTypeId);
        }
    }
}
