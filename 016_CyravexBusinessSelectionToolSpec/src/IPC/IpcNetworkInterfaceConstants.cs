/*
 * Groups fixed interface settings: the hardware configuration subslot, the slave counts for the
 * general and Profibus cases, and master and slave flags.
 */
namespace Cyravex.Business.SelectionTool.Specific.IPC
{
    public struct IpcNetworkInterfaceConstants
    {
        public const int HwConfigSubSlot = 1;
        public const int Slaves = 125;
        public const int ProfibusSlaves = 32;
        public const bool IsMaster = true;
        public const bool IsSlave = true;
        public const bool IsProfibusSlave = false;
    }
}
