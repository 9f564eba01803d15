/*
 * Static device type lists, one per selector type in SoftwareForHardwareConsts and named after it.
 * Each entry is a SoftwareInfo built from a device type id.
 */
using System.Collections.Generic;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Core
{
    /// <summary>
    /// The software device types each selector offers, in display order.
    /// </summary>
    public static class SoftwareSelectorStructs
    {
        /// <summary>
        /// The Field PG bundle is listed for its compatibility check only and is never created
        /// from here.
        /// </summary>
        public static readonly IEnumerable<SoftwareInfo> EngineeringSoftware = new[]
        {
            new SoftwareInfo(SoftwareForHardwareConsts.STEP7V14),
            new SoftwareInfo(SoftwareForHardwareConsts.WinCCV14),
            new SoftwareInfo(SoftwareForHardwareConsts.OpenDevelopmentKit),
            new SoftwareInfo(SoftwareForHardwareConsts.FieldPgM5WithStep7V14, false)
        };

        /// <summary>
        /// The first entry uses a literal id that has no constant in SoftwareForHardwareConsts. The
        /// WinCC entries follow from V73 down to V70.
        /// </summary>
        public static readonly IEnumerable<SoftwareInfo> AutomationSoftware = new[]
        {
            new SoftwareInfo("S7_1500_Software_Controller"),
            new SoftwareInfo(SoftwareForHardwareConsts.WinCCV73),
            new SoftwareInfo(SoftwareForHardwareConsts.WinCCV72),
            new SoftwareInfo(SoftwareForHardwareConsts.WinCCV70)
        };

        /// <summary>
        /// The runtime list, like the SinemaRemoteConnect list, holds a single entry.
        /// </summary>
        public static readonly IEnumerable<SoftwareInfo> RuntimeSoftware = new[]
        {
            new SoftwareInfo(SoftwareForHardwareConsts.SimaticNetSoftware)
        };

        /// <summary>
        /// FieldPgM5 is listed before FieldPgM4, and this order is the order in which they are
        /// shown.
        /// </summary>
        public static readonly IEnumerable<SoftwareInfo> FieldPg = new[]
        {
            new SoftwareInfo(SoftwareForHardwareConsts.FieldPgM5),
            new SoftwareInfo(SoftwareForHardwareConsts.FieldPgM4)
        };

        public static readonly IEnumerable<SoftwareInfo> SinemaRemoteConnect = new[]
        {
            new SoftwareInfo(SoftwareForHardwareConsts.SinemaRemoteConnect)
        };
    }
}
