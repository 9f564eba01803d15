/*
 * Builds dotted text keys for the import configurator. Each key joins ConfiguratorPrefix, a page
 * prefix, an option prefix and a final option word with dots. The nested structs hold no instance
 * data and only group the keys by page and device family, so a caller reaches a key through a path
 * such as Import.AccessoryPage.S7300FrontPlugOption.ScrewContact. Accessory-page keys are computed
 * once, at type initialization. Conflict-page and error keys are compile-time constants.
 */
namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Core
{
    internal static class Constants
    {
        /// <summary>
        /// Root segment of every accessory-page and conflict-page key below, so changing it changes
        /// all of them. CalculationError does not use it, because its prefix repeats this text
        /// literally.
        /// </summary>
        public const string ConfiguratorPrefix = "TiaPortal.ImportConfigurator";

        /// <summary>
        /// Relative pack-URI style resource path that ends in a slash, so an icon file name can be
        /// appended to it directly.
        /// </summary>
        public const string IconPath = @"/Program.TiaPortalOpenness;component/Views/Icons/";

        public struct Import
        {
            /// <summary>
            /// The option structs below read the private PagePrefix of this struct, which C# allows
            /// because nested types can see the private members of the types that enclose them.
            /// </summary>
            public struct AccessoryPage
            {
                private const string PagePrefix = "AccessoryPage";

                public struct Et200IspTerminalModuleOption
                {
                    private const string OptionPrefix = "Et200IspAccessory.TerminalModuleOption";

                    /// <summary>
                    /// Built with string.Format, so this is static readonly and not const. The
                    /// value exists only after type initialization and cannot be used as a switch
                    /// case label or an attribute argument. It resolves to
                    /// TiaPortal.ImportConfigurator.AccessoryPage.Et200IspAccessory.TerminalModuleOption.ScrewContact.
                    /// </summary>
                    public static readonly string ScrewContact = string.Format("{0}.{1}.{2}.ScrewContact", ConfiguratorPrefix, PagePrefix, OptionPrefix);

                    public static readonly string SpringContact = string.Format("{0}.{1}.{2}.SpringContact", ConfiguratorPrefix, PagePrefix, OptionPrefix);
                }

                public struct Et200MpFrontPlugOption
                {
                    /// <summary>
                    /// The option prefixes use mixed case (Et200Isp, ET200MP, Et200SP, Et200S). The
                    /// exact letters become part of each key, so any exact string comparison has to
                    /// use them as written.
                    /// </summary>
                    private const string OptionPrefix = "ET200MPAccessory.FrontPlugOption";

                    public static readonly string ScrewContact = string.Format("{0}.{1}.{2}.ScrewContact", ConfiguratorPrefix, PagePrefix, OptionPrefix);

                    public static readonly string PushIn = string.Format("{0}.{1}.{2}.PushIn", ConfiguratorPrefix, PagePrefix, OptionPrefix);
                }

                public struct Et200SpAiConnectionOption
                {
                    /// <summary>
                    /// The Et200SP connection and load-group keys sit one segment deeper, under
                    /// BaseUnitsOption. WithConductor resolves to
                    /// TiaPortal.ImportConfigurator.AccessoryPage.Et200SPAccessory.BaseUnitsOption.AIConnectionOption.WithConductor.
                    /// </summary>
                    private const string OptionPrefix = "Et200SPAccessory.BaseUnitsOption.AIConnectionOption";

                    public static readonly string WithConductor = string.Format("{0}.{1}.{2}.WithConductor", ConfiguratorPrefix, PagePrefix, OptionPrefix);

                    public static readonly string WithoutConductor = string.Format("{0}.{1}.{2}.WithoutConductor", ConfiguratorPrefix, PagePrefix, OptionPrefix);
                }

                public struct Et200SpAqConnectionOption
                {
                    private const string OptionPrefix = "Et200SPAccessory.BaseUnitsOption.AQConnectionOption";

                    public static readonly string WithConductor = string.Format("{0}.{1}.{2}.WithConductor", ConfiguratorPrefix, PagePrefix, OptionPrefix);

                    public static readonly string WithoutConductor = string.Format("{0}.{1}.{2}.WithoutConductor", ConfiguratorPrefix, PagePrefix, OptionPrefix);
                }

                public struct Et200SpDiConnectionOption
                {
                    private const string OptionPrefix = "Et200SPAccessory.BaseUnitsOption.DIConnectionOption";

                    public static readonly string OneConductor = string.Format("{0}.{1}.{2}.OneConductor", ConfiguratorPrefix, PagePrefix, OptionPrefix);

                    public static readonly string TwoConductor = string.Format("{0}.{1}.{2}.TwoConductor", ConfiguratorPrefix, PagePrefix, OptionPrefix);

                    public static readonly string ThreeConductor = string.Format("{0}.{1}.{2}.ThreeConductor", ConfiguratorPrefix, PagePrefix, OptionPrefix);
                }

                public struct Et200SpDqConnectionOption
                {
                    private const string OptionPrefix = "Et200SPAccessory.BaseUnitsOption.DQConnectionOption";

                    public static readonly string OneConductor = string.Format("{0}.{1}.{2}.OneConductor", ConfiguratorPrefix, PagePrefix, OptionPrefix);

                    public static readonly string TwoConductor = string.Format("{0}.{1}.{2}.TwoConductor", ConfiguratorPrefix, PagePrefix, OptionPrefix);

                    public static readonly string ThreeConductor = string.Format("{0}.{1}.{2}.ThreeConductor", ConfiguratorPrefix, PagePrefix, OptionPrefix);
                }

                public struct Et200SpLoadGroupOption
                {
                    private const string OptionPrefix = "Et200SPAccessory.BaseUnitsOption.LoadGroupOption";

                    /// <summary>
                    /// Five load-group keys, One through Five, that differ only in their final
                    /// word.
                    /// </summary>
                    public static readonly string One = string.Format("{0}.{1}.{2}.One", ConfiguratorPrefix, PagePrefix, OptionPrefix);

                    public static readonly string Two = string.Format("{0}.{1}.{2}.Two", ConfiguratorPrefix, PagePrefix, OptionPrefix);

                    public static readonly string Three = string.Format("{0}.{1}.{2}.Three", ConfiguratorPrefix, PagePrefix, OptionPrefix);

                    public static readonly string Four = string.Format("{0}.{1}.{2}.Four", ConfiguratorPrefix, PagePrefix, OptionPrefix);

                    public static readonly string Five = string.Format("{0}.{1}.{2}.Five", ConfiguratorPrefix, PagePrefix, OptionPrefix);
                }

                public struct Et200STerminalModuleOption
                {
                    private const string OptionPrefix = "Et200SAccessory.TerminalModuleOption";

                    /// <summary>
                    /// Unlike the other terminal-module group, this one has a third key,
                    /// FastConnect.
                    /// </summary>
                    public static readonly string ScrewContact = string.Format("{0}.{1}.{2}.ScrewContact", ConfiguratorPrefix, PagePrefix, OptionPrefix);

                    public static readonly string SpringContact = string.Format("{0}.{1}.{2}.SpringContact", ConfiguratorPrefix, PagePrefix, OptionPrefix);

                    public static readonly string FastConnect = string.Format("{0}.{1}.{2}.FastConnect", ConfiguratorPrefix, PagePrefix, OptionPrefix);
                }

                public struct S71500FrontPlugOption
                {
                    private const string OptionPrefix = "S71500Accessory.FrontPlugOption";

                    public static readonly string ScrewContact = string.Format("{0}.{1}.{2}.ScrewContact", ConfiguratorPrefix, PagePrefix, OptionPrefix);

                    public static readonly string PushIn = string.Format("{0}.{1}.{2}.PushIn", ConfiguratorPrefix, PagePrefix, OptionPrefix);
                }

                public struct S7300FrontPlugOption
                {
                    private const string OptionPrefix = "S7300Accessory.FrontPlugOption";

                    public static readonly string ScrewContact = string.Format("{0}.{1}.{2}.ScrewContact", ConfiguratorPrefix, PagePrefix, OptionPrefix);

                    public static readonly string SpringContact = string.Format("{0}.{1}.{2}.SpringContact", ConfiguratorPrefix, PagePrefix, OptionPrefix);
                }

                public struct S7400FrontPlugOption
                {
                    private const string OptionPrefix = "S7400Accessory.FrontPlugOption";

                    /// <summary>
                    /// This front-plug group has three keys; the other front-plug groups have two
                    /// each.
                    /// </summary>
                    public static readonly string SpringContact = string.Format("{0}.{1}.{2}.SpringContact", ConfiguratorPrefix, PagePrefix, OptionPrefix);

                    public static readonly string CrimpContact = string.Format("{0}.{1}.{2}.CrimpContact", ConfiguratorPrefix, PagePrefix, OptionPrefix);

                    public static readonly string ScrewContact = string.Format("{0}.{1}.{2}.ScrewContact", ConfiguratorPrefix, PagePrefix, OptionPrefix);
                }
            }

            public struct ConflictPage
            {
                private const string PagePrefix = "ConflictPage";

                /// <summary>
                /// Plain concatenation of constants keeps these keys const, unlike the
                /// string.Format keys above. ImportInNewGroup resolves to
                /// TiaPortal.ImportConfigurator.ConflictPage.ImportInNewGroup.
                /// </summary>
                public const string ImportInNewGroup = ConfiguratorPrefix + "." + PagePrefix + ".ImportInNewGroup";

                public const string NoImport = ConfiguratorPrefix + "." + PagePrefix + ".NoImport";

                public const string ImportWithReplace = ConfiguratorPrefix + "." + PagePrefix + ".ImportWithReplace";
            }

            public struct ErrorMessages
            {
                /// <summary>
                /// Includes its own trailing dot, so each message key only appends its name. It
                /// does not reference ConfiguratorPrefix, so a change to that root leaves this
                /// prefix unchanged.
                /// </summary>
                private const string ErrorMessagePrefix = "TiaPortal.ImportConfigurator.ErrorMessage.";

                /// <summary>
                /// Resolves to TiaPortal.ImportConfigurator.ErrorMessage.CalculationError.
                /// </summary>
                public const string CalculationError = ErrorMessagePrefix + "CalculationError";
            }
        }
    }
}
