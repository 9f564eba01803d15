/*
 * Collects the IWLAN configurator's constants in nested structs that serve only as namespaces.
 * Most values are text keys made by joining a dotted prefix and a suffix. ConfiguratorPrefix is
 * "IwlanConfigurator", so WaitingPopupTitle becomes "IwlanConfigurator.WaitingPopup.Title". Other
 * groups hold country names, mlfb-style strings or one number. Everything is const, so each value
 * is copied into every compiled caller.
 */
namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator
{
    /// <summary>
    /// A struct made only of consts carries no instance state, and members are reached by path,
    /// such as IwlanConstants.Placement.Indoor.
    /// </summary>
    public struct IwlanConstants
    {
        /// <summary>
        /// nameof yields only the last identifier of the IwlanConfigurator namespace, so this is
        /// "IwlanConfigurator". Renaming that namespace changes every key derived from this prefix.
        /// </summary>
        public const string ConfiguratorPrefix = nameof(IwlanConfigurator);
        /// <summary>
        /// A null const, so any reader gets null, not an empty string.
        /// </summary>
        public const string ConfiguratorIconPath = null;

        public const string WaitingPopupTitle = ConfiguratorPrefix + ".WaitingPopup.Title";
        public const string WaitingPopupText = ConfiguratorPrefix + ".WaitingPopup.Text";

        /// <summary>
        /// These chooser keys end right after the name, without the extra suffix level that the
        /// waiting-popup keys have.
        /// </summary>
        public const string DeviceChooserPopupTextId = ConfiguratorPrefix + ".DeviceChooser";
        public const string AntennaChooserPopupTextId = ConfiguratorPrefix + ".AntennaChooser";

        /// <summary>
        /// Holds the int 20, the only numeric constant in the file, so it is not a text key.
        /// </summary>
        public struct AntennaPage
        {
            public const int AntennaCableMinLength = 20;
        }

        public struct Placement
        {
            /// <summary>
            /// This prefix is written out in full instead of being built from ConfiguratorPrefix.
            /// Its text matches that prefix now but would not follow a change to it. Indoor becomes
            /// "IwlanConfigurator.Placement.Indoor".
            /// </summary>
            private const string PlacementPrefix = "IwlanConfigurator.Placement.";

            public const string Cabinet = PlacementPrefix + "Cabinet";
            public const string Indoor = PlacementPrefix + "Indoor";
            public const string Outdoor = PlacementPrefix + "Outdoor";
        }

        public struct Frequency
        {
            /// <summary>
            /// Follows the same literal pattern as Placement. Frequency24 is
            /// "IwlanConfigurator.Frequency.Frequency24", with the suffix repeating the struct
            /// name.
            /// </summary>
            private const string FrequencyPrefix = "IwlanConfigurator.Frequency.";

            public const string Frequency24 = FrequencyPrefix + "Frequency24";
            public const string Frequency50 = FrequencyPrefix + "Frequency50";
        }

        public struct SystemConfiguratorPage
        {
            /// <summary>
            /// These are plain English names rather than keys or codes. Some use a sorting form
            /// with a comma, such as "Bahamas, The" and "Korea, Republic of", so any exact string
            /// match depends on the comma and space.
            /// </summary>
            public struct Country
            {
                public const string Angola = "Angola";
                public const string Argentina = "Argentina";
                public const string Australia = "Australia";
                public const string Austria = "Austria";
                public const string Bahamas = "Bahamas, The";
                public const string Bahrain = "Bahrain";
                public const string Belarus = "Belarus";
                public const string Belgium = "Belgium";
                public const string BosniaAndHerzegovina = "Bosnia And Herzegovina";
                public const string Brazil = "Brazil";
                public const string Bulgaria = "Bulgaria";
                public const string Canada = "Canada";
                public const string Chile = "Chile";
                public const string China = "China";
                public const string Colombia = "Colombia";
                public const string Croatia = "Croatia";
                public const string Cyprus = "Cyprus";
                public const string CzechRepublic = "Czech Republic";
                public const string Denmark = "Denmark";
                public const string Ecuador = "Ecuador";
                public const string Egypt = "Egypt";
                public const string Estonia = "Estonia";
                public const string Finland = "Finland";
                public const string France = "France";
                public const string Germany = "Germany";
                public const string Greece = "Greece";
                public const string HongKong = "Hong Kong";
                public const string Hungary = "Hungary";
                public const string Iceland = "Iceland";
                public const string India = "India";
                public const string Indonesia = "Indonesia";
                public const string Ireland = "Ireland";
                public const string Israel = "Israel";
                public const string Italy = "Italy";
                public const string IvoryCoast = "Ivory Coast";
                public const string Japan = "Japan";
                public const string Kazakhstan = "Kazakhstan";
                public const string Korea = "Korea, Republic of";
                public const string Kuwait = "Kuwait";
                public const string Latvia = "Latvia";
                public const string Liechtenstein = "Liechtenstein";
                public const string Lithuania = "Lithuania";
                public const string Luxembourg = "Luxembourg";
                public const string Macao = "Macao";
                public const string Macedonia = "Macedonia";
                public const string Madagascar = "Madagascar";
                public const string Malaysia = "Malaysia";
                public const string Malta = "Malta";
                public const string Mexico = "Mexico";
                public const string Mozambique = "Mozambique";
                public const string Netherlands = "Netherlands";
                public const string NewZealand = "New Zealand";
                public const string Norway = "Norway";
                public const string Oman = "Oman";
                public const string Pakistan = "Pakistan";
                public const string Peru = "Peru";
                public const string Philippines = "Philippines";
                public const string Poland = "Poland";
                public const string Portugal = "Portugal";
                public const string PuertoRico = "Puerto Rico";
                public const string Romania = "Romania";
                public const string Russia = "Russia";
                public const string SaudiArabia = "Saudi Arabia";
                public const string Serbia = "Serbia";
                public const string Singapore = "Singapore";
                public const string Slovakia = "Slovakia";
                public const string Slovenia = "Slovenia";
                public const string SouthAfrica = "South Africa";
                public const string Spain = "Spain";
                public const string Sweden = "Sweden";
                public const string Switzerland = "Switzerland";
                public const string Taiwan = "Taiwan";
                public const string Thailand = "Thailand";
                public const string Turkey = "Turkey";
                public const string Ukraine = "Ukraine";
                public const string UnitedArabEmirates = "United Arab Emirates";
                public const string UnitedKingdom = "United Kingdom";
                public const string UnitedStates = "United States";
                public const string Uruguay = "Uruguay";
                public const string Venezuela = "Venezuela";
                public const string VietNam = "Viet Nam";
            }

            /// <summary>
            /// Mixes new literals with aliases. Japen and Israel reuse Country constants and hold
            /// "Japan" and "Israel", equal to those country names, while Row, Usa and Nam are
            /// separate short strings.
            /// </summary>
            public struct CountryTypes
            {
                public const string Row = "Row";
                public const string Usa = "Usa";
                public const string Japen = Country.Japan;
                public const string Israel = Country.Israel;
                public const string Nam = "Nam";
            }
        }


        /// <summary>
        /// Groups the two selector structs. Only the innermost structs hold public values, and the
        /// selector prefixes stay private.
        /// </summary>
        public struct DeviceConfiguratorPage
        {
            public struct AccessPointSelector
            {
                /// <summary>
                /// This prefix has no trailing dot, because the nested prefixes add their own
                /// leading dot. Fo becomes "IwlanConfigurator.AccessPointSelector.CableType.Fo".
                /// </summary>
                private const string AccessPointSelectorPrefix = "IwlanConfigurator.AccessPointSelector";

                /// <summary>
                /// Bare strings with no prefix at all, unlike the other key groups.
                /// </summary>
                public struct InternalTexts
                {
                    public const string Ap = "Ap";
                    public const string Bushing = "Bushing";
                    public const string Lp = "Lp";
                }

                public struct CableType
                {
                    private const string CableTypePrefix = AccessPointSelectorPrefix + ".CableType.";

                    public const string Fo = CableTypePrefix + "Fo";
                    public const string Cu = CableTypePrefix + "Cu";
                }

                public struct RCoaxInjectPosition
                {
                    /// <summary>
                    /// Spelled out in full instead of reusing AccessPointSelectorPrefix, but it
                    /// starts the same way. Center is
                    /// "IwlanConfigurator.AccessPointSelector.RCoaxInjectPosition.Center".
                    /// </summary>
                    private const string RCoaxInjectPositionPrefix =
                        "IwlanConfigurator.AccessPointSelector.RCoaxInjectPosition.";

                    public const string Center = RCoaxInjectPositionPrefix + "Center";
                    public const string End = RCoaxInjectPositionPrefix + "End";
                }
            }

            public struct AntennaSelector
            {
                /// <summary>
                /// Built like AccessPointSelectorPrefix, with no trailing dot. Mast becomes
                /// "IwlanConfigurator.AntennaSelector.MontagePlacement.Mast" and Remote becomes
                /// "IwlanConfigurator.AntennaSelector.MontageType.Remote".
                /// </summary>
                private const string AntennaSelectorSelectorPrefix = "IwlanConfigurator.AntennaSelector";

                public struct MontagePlacement
                {
                    private const string MontagePlacementPrefix = AntennaSelectorSelectorPrefix + ".MontagePlacement.";

                    public const string Mast = MontagePlacementPrefix + "Mast";
                    public const string Wall = MontagePlacementPrefix + "Wall";
                    public const string VehicleCeiling = MontagePlacementPrefix + "VehicleCeiling";
                }

                public struct Characteristic
                {
                    private const string CharacteristicPrefix = AntennaSelectorSelectorPrefix + ".Characteristic.";

                    public const string Sector = CharacteristicPrefix + "Sector";
                    public const string Directional = CharacteristicPrefix + "Directional";
                    public const string Omnidirectional = CharacteristicPrefix + "Omnidirectional";
                }

                public struct MontageType
                {
                    private const string MontageTypePrefix = AntennaSelectorSelectorPrefix + ".MontageType.";

                    public const string Direct = MontageTypePrefix + "Direct";
                    public const string Remote = MontageTypePrefix + "Remote";
                }
            }
        }

        public struct DevicePlugTypes
        {
            /// <summary>
            /// Derived from ConfiguratorPrefix with an added DeviceAccessory level. The value
            /// suffix for Cplug is "CPlug", so the key
            /// "IwlanConfigurator.DeviceAccessory.DevicePlugOption.CPlug" differs in case from the
            /// field name.
            /// </summary>
            private const string DevicePlugPrefix = ConfiguratorPrefix + ".DeviceAccessory.DevicePlugOption.";

            public const string None = DevicePlugPrefix + "None";
            public const string Cplug = DevicePlugPrefix + "CPlug";
            public const string KeyPlug = DevicePlugPrefix + "KeyPlug";
        }

        public struct CableLengthConstants
        {
            /// <summary>
            /// Declaration order is not numeric order, and the order of consts has no effect.
            /// Length05 becomes "IwlanConfigurator.CableLength.Length05".
            /// </summary>
            private const string CableLengthPrefix = ConfiguratorPrefix + ".CableLength.";

            public const string Length03 = CableLengthPrefix + "Length03";
            public const string Length01 = CableLengthPrefix + "Length01";
            public const string Length02 = CableLengthPrefix + "Length02";
            public const string Length05 = CableLengthPrefix + "Length05";
            public const string Length10 = CableLengthPrefix + "Length10";
        }

        public struct DeviceNames
        {
            /// <summary>
            /// AccessPoint becomes "IwlanConfigurator.DeviceNames.AccessPoint".
            /// </summary>
            private const string DeviceNamesPrefix = ConfiguratorPrefix + ".DeviceNames.";

            public const string AccessPoint = DeviceNamesPrefix + "AccessPoint";
            public const string Client = DeviceNamesPrefix + "Client";
            public const string Controller = DeviceNamesPrefix + "Controller";
        }

        /// <summary>
        /// Unlike the key groups, these hold raw mlfb-style strings with no prefix. SitopPsu100C
        /// and Pm70W are shorter than the other three.
        /// </summary>
        public struct PowerSupplys
        {
            public const string SitopPsu100C = "6EP1332-5BA00";
            public const string Pm70W = "6EP1332-4BA00";
            public const string Ps7912Ac = "6GK5791-2AC00-0AA0";
            public const string Ps7912Dc = "6GK5791-2DC00-0AA0";
            public const string Ps307 = "6ES7307-1EA01-0AA0";
        }

        /// <summary>
        /// These are also raw mlfb-style strings, not text keys.
        /// </summary>
        public struct MountingTypes
        {
            public const string Wall = "6GK5798-8MG00-0AA0";
            public const string Rail = "6GK5798-8ML00-0AB3";
        }
    }
}
