/*
 * String ids of the software selectors and of the software device types they offer. Each value
 * equals its member name. Ids are matched as plain strings, so changing a value changes the id
 * that is matched.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Core
{
    /// <summary>
    /// Selector types and software device type ids of the software selectors.
    /// </summary>
    public static class SoftwareForHardwareConsts
    {
        #region selector types

        /// <summary>
        /// Selector types. SoftwareSelectorStructs has one list named after each of them.
        /// </summary>
        public const string AutomationSoftware = "AutomationSoftware";
        public const string EngineeringSoftware = "EngineeringSoftware";
        public const string FieldPg = "FieldPg";
        public const string RuntimeSoftware = "RuntimeSoftware";
        /// <summary>
        /// SinemaRemoteConnect serves both as a selector type and as the only device type of that
        /// selector.
        /// </summary>
        public const string SinemaRemoteConnect = "SinemaRemoteConnect";

        #endregion

        #region device types

        /// <summary>
        /// Device types that the selector lists in SoftwareSelectorStructs refer to.
        /// </summary>
        public const string FieldPgM4 = "FieldPgM4";
        public const string FieldPgM5 = "FieldPgM5";
        public const string FieldPgM5WithStep7V14 = "FieldPgM5WithStep7V14";
        public const string OpenDevelopmentKit = "OpenDevelopmentKit";
        public const string OpenDevelopmentKitTarget = "OpenDevelopmentKitTarget";
        public const string OpenDevelopmentKitTargetBundle = "OpenDevelopmentKitTargetBundle";
        public const string RemoteNetworksDevice = "RemoteNetworksDevice";
        public const string SimaticNetSoftware = "SimaticNetSoftware";
        public const string STEP7V13 = "STEP7V13";
        public const string STEP7V14 = "STEP7V14";
        public const string WinCCV13 = "WinCCV13";
        public const string WinCCV14 = "WinCCV14";
        public const string WinCCV62 = "WinCCV62";
        public const string WinCCV70 = "WinCCV70";
        public const string WinCCV72 = "WinCCV72";
        public const string WinCCV73 = "WinCCV73";
        public const string WinCCV74 = "WinCCV74";

        #endregion
    }
}
