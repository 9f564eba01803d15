/*
 * Carries the IPC device, its graph, its module and the IsOrder value to set from
 * SetOrderPropertyAutoRule.OnDeviceSelected to its Then.
 */
using Cyravex.Business.SelectionTool.Model;
namespace Cyravex.SelectionTool.Business.Rules.Ipc.Auto.ValueObjects
{
    class SetIpcOrderProperty
    {
        public Cyravex.Business.SelectionTool.Model.Device IpcDevice { get; set; }
        public ISolutionGraph DeviceGraph { get; set; }
        public Cyravex.Business.SelectionTool.Model.Module IpcArticle { get; set; }
        public bool NewIsOrder { get; set; }
    }
}
