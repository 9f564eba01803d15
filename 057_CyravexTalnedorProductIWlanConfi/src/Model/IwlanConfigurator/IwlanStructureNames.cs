namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator
{
    /// <summary>
    ///     Constants for Iwlan .
    /// </summary>
    public struct IwlanStructureNames
    {
        /// <summary>
        ///     Root-Name for direct selection Iwlan.
        /// </summary>
        public const string RootNameDirectConfigurator = "IwlanConfigurator";

        /// <summary>
        ///     Root-Name for system configurator (project-structure).
        /// </summary>
        public const string RootNameSystemConfigurator = "IwlanSystemConfigurator";

        /// <summary>
        ///     Different strings used in rule-definition dialog for Access point composition.
        /// </summary>
        public struct AccessPointComposition
        {
            /// <summary>
            ///     Name for Access point composition, used for user-selection.
            /// </summary>
            public const string Name = "AccessPointComposition";
        }

        /// <summary>
        ///     Different strings used in rule-definition dialog for Access point selection.
        /// </summary>
        public struct AccessPointSelectorComposition
        {
            /// <summary>
            ///     Name for Access point composition, used for user-selection.
            /// </summary>
            public const string Name = "AccessPointSelectorComposition";

            /// <summary>
            /// Key for the access point count used with RCoax, as its name stands. Like every key
            /// in this structure, its value is the same text as its member name, so a rename that
            /// changes the text also changes the key. Lookups that compare against the old text
            /// would then stop matching. These are const strings, so other assemblies copy the
            /// value in at build time and keep the old text until they are rebuilt. Some texts are
            /// shared: "CableType" and "InternalAntenna" here have the same value as in
            /// ClientSelectorComposition, and "Count", "Country", "InternalCountryIso" and
            /// "NeedRcoax" also repeat across nested structures. Only the nesting tells these keys
            /// apart. The client placement key differs from this one: it is "PlacementOption" there
            /// and "Placement" here.
            /// </summary>
            public const string NoRCoaxCountAp = "NoRCoaxCountAp";

            /// <summary>
            ///     If the user needs a central management for Access Points.
            /// </summary>
            public const string NeedCentralManagementForAp = "NeedCentralManagementForAp";

            /// <summary>
            ///     If the central management configuration should be redundant.
            /// </summary>
            public const string CentralManagementShouldBeRedundant = "CentralManagementShouldBeRedundant";

            /// <summary>
            ///     Indoor or Outdoor placement.
            /// </summary>
            public const string Placement = "Placement";

            /// <summary>
            ///     EEC needed: if there is an need for a EEC box.
            /// </summary>
            public const string NeedEec = "NeedEec";

            /// <summary>
            ///     Indicator for selecting a cable.
            /// </summary>
            public const string CableType = "CableType";

            /// <summary>
            ///     Indicator for selecting a internal or external antenna.
            /// </summary>
            public const string InternalAntenna = "InternalAntenna";

            /// <summary>
            ///     Number of AP needed for redundancy.
            /// </summary>
            public const string Redundancy = "Redundancy";

            /// <summary>
            ///     Warning for the segment length.
            /// </summary>
            public const string WarningSegmentLength = "WarningSegmentLength";

            /// <summary>
            ///     Access point with all settings.
            /// </summary>
            public const string AccessPoint = "AccessPoint";

            /// <summary>
            ///     Conformal Coating selection.
            /// </summary>
            public const string ConformalCoating = "ConformalCoating";

            /// <summary>
            ///     Strings for Controller selection.
            /// </summary>
            public struct Controller
            {
                /// <summary>
                ///     Selected Controller Mlfb.
                /// </summary>
                public const string ControllerMlfb = "ControllerMlfb";
            }

            /// <summary>
            ///     Strings for Internal element.
            /// </summary>
            public struct Internal
            {
                /// <summary>
                ///     Flag if the Iwlan needs the Controller.
                /// </summary>
                public const string IsControllerActiv = "IsControllerActiv";

                /// <summary>
                ///     Flag for showing the RCoax montage options.
                /// </summary>
                public const string ShowRCoaxMontage = "ShowRCoaxMontage";

                /// <summary>
                ///     Count of Access Points.
                /// </summary>
                public const string InternalCountAp = "InternalCountAp";

                /// <summary>
                ///     Count of RCoax segments.
                /// </summary>
                public const string RCoaxSegmentCount = "RCoaxSegmentCount";
            }

            /// <summary>
            ///     Strings for RCoax element.
            /// </summary>
            public struct RCoax
            {
                /// <summary>
                ///     Selected cable frequency.
                /// </summary>
                public const string RCoaxFrequency = "RCoaxFrequency";

                /// <summary>
                ///     Total length of the Rcoax.
                /// </summary>
                public const string RCoaxLength = "RCoaxLength";

                /// <summary>
                ///     Option for choosing the injection position.
                /// </summary>
                public const string RCoaxInjectPosition = "RCoaxInjectPosition";

                /// <summary>
                ///     Length of the splitter cable.
                /// </summary>
                public const string RCoaxSplitterCableLength = "RCoaxSplitterCableLength";

                /// <summary>
                ///     number of stripping tools needed to process the length of the selected cable.
                /// </summary>
                public const string RCoaxStrippingToolsCount = "RCoaxStrippingToolsCount";

                /// <summary>
                ///     Option for the recommended clips.
                /// </summary>
                public const string RCoaxRecommendedClipsOption = "RCoaxRecommendedClipsOption";

                /// <summary>
                ///     Determines whether spacer are used or not.
                /// </summary>
                public const string RCoaxUseSpacer = "RCoaxUseSpacer";

                /// <summary>
                ///     Recommended distance used between the clips.
                /// </summary>
                public const string RCoaxClipDistance = "RCoaxClipDistance";

                /// <summary>
                ///     Flag if the antenna is connected using a cabinet bushing.
                /// </summary>
                public const string RCoaxCabinetBushing = "RCoaxCabinetBushing";

                /// <summary>
                ///     Flag if the antenna is placed outside using a double bushing.
                /// </summary>
                public const string RCoaxIsPlacedOutside = "RCoaxIsPlacedOutside";

                /// <summary>
                ///     Cable length between Access Point and Bushing.
                /// </summary>
                public const string RCoaxApBushingCableLength = "RCoaxApBushingCableLength";

                /// <summary>
                ///     Cable length between Access Point and Lightning protector.
                /// </summary>
                public const string RCoaxApLpCableLength = "RCoaxApLpCableLength";

                /// <summary>
                ///     Cable length between Outdoor FrontEndUnit and Lightning protector.
                /// </summary>
                public const string RCoaxSsdLpCableLength = "RCoaxSsdLpCableLength";

                /// <summary>
                ///     Cable length between Bushing and antenna.
                /// </summary>
                public const string RCoaxBushingAntennaCableLength = "RCoaxBushingAntennaCableLength";

                /// <summary>
                ///     Cable length between Lightning protector and antenna.
                /// </summary>
                public const string RCoaxLpAntennaCableLength = "RCoaxLpAntennaCableLength";

                /// <summary>
                ///     Cable length between Access Point and antenna.
                /// </summary>
                public const string RCoaxApAntennaCableLength = "RCoaxApAntennaCableLength";

                /// <summary>
                ///     Summary of the left needed length for the power bushing.
                /// </summary>
                public const string RCoaxPowerSplitterInformation = "RCoaxPowerSplitterInformation";

                /// <summary>
                ///     Text for total cable length rCoax montage.
                /// </summary>
                public const string RCoaxCountApText = "RCoaxCountApText";

                /// <summary>
                ///     Text for internal length rCoax montage.
                /// </summary>
                public const string RCoaxInternalTextFromAp = "RCoaxInternalTextFromAp";

                /// <summary>
                ///     Text for internal length rCoax montage.
                /// </summary>
                public const string RCoaxInternalTextFromBushing = "RCoaxInternalTextFromBushing";

                /// <summary>
                ///     Text for internal length rCoax montage.
                /// </summary>
                public const string RCoaxInternalTextFromLp = "RCoaxInternalTextFromLp";
            }
        }

        /// <summary>
        ///     Strings used in Accessory List.
        /// </summary>
        public struct AccessoryList
        {
            /// <summary>
            ///     Name for Accessory list, used for user-selection.
            /// </summary>
            public const string Name = "AccessoryList";

            /// <summary>
            ///     String for Mlfb of selected Accessory.
            /// </summary>
            public const string Mlfb = "Mlfb";

            /// <summary>
            ///     String for Count of selected Accessory.
            /// </summary>
            public const string Count = "Count";
        }

        /// <summary>
        ///     Strings used in Accessory page.
        /// </summary>
        public struct AccessoryPage
        {
            /// <summary>
            ///     Name for Accessory page, used for user-selection.
            /// </summary>
            public const string Name = "AccessoryPage";

            /// <summary>
            ///     Accessories list for cables (filled automatically).
            /// </summary>
            public const string CableList = "CableList";

            /// <summary>
            ///     Accessories list for small parts (filled automatically).
            /// </summary>
            public const string SmallPartList = "SmallPartList";

            /// <summary>
            ///     Accessories list for plugs (filled automatically).
            /// </summary>
            public const string PlugsList = "PlugsList";

            /// <summary>
            ///     Accessories list for power supply (filled automatically).
            /// </summary>
            public const string PowerSupplyList = "PowerSupplyList";

            /// <summary>
            ///     Accessories list for RCOAX montage.
            /// </summary>
            public const string RcoaxAccessoryList = "RcoaxAccessoryList";
        }

        /// <summary>
        ///     Strings used in Antenna composition.
        /// </summary>
        public struct AntennaComposition
        {
            /// <summary>
            ///     Name for Antenna composition, used for user-selection.
            /// </summary>
            public const string Name = "AntennaComposition";

            /// <summary>
            ///     Antenna with all its settings.
            /// </summary>
            public const string Antenna = "Antenna";

            /// <summary>
            ///     Antenna element, which should not be user-editable (used in XamlRules).
            /// </summary>
            public const string AntennaNotEditable = "AntennaNotEditable";
        }

        /// <summary>
        ///     Strings used in Antenna selection.
        /// </summary>
        public struct AntennaSelectorComposition
        {
            /// <summary>
            ///     Name for Antenna selection, used for user-selection.
            /// </summary>
            public const string Name = "AntennaSelectorComposition";

            /// <summary>
            ///     Characteristics of the Antenna.
            /// </summary>
            public const string Characteristics = "Characteristics";

            /// <summary>
            ///     Antenna frequency.
            /// </summary>
            public const string Frequency = "Frequency";

            /// <summary>
            ///     Client placement, 'Indoor' or 'Outdoor' .
            /// </summary>
            public const string MontagePlacement = "MontagePlacement";

            /// <summary>
            ///     Montage type, 'surface' or 'mast'.
            /// </summary>
            public const string MontageType = "MontageType";

            /// <summary>
            ///     Angled or 90degree.
            /// </summary>
            public const string Angled = "Angled";

            /// <summary>
            ///     Flag if the antenna is connected using a cabinet bushing.
            /// </summary>
            public const string CabinetBushing = "CabinetBushing";

            /// <summary>
            ///     Flag if the antenna is placed outside using a double bushing.
            /// </summary>
            public const string IsPlacedOutside = "IsPlacedOutside";

            /// <summary>
            ///     Cable length between Bushing and Client.
            /// </summary>
            public const string CableLengthClientBushing = "CableLengthClientBushing";

            /// <summary>
            ///     Cable length between Lp and Client.
            /// </summary>
            public const string CableLengthClientLp = "CableLengthClientLp";

            /// <summary>
            ///     Cable length between Ssd and Lp.
            /// </summary>
            public const string CableLengthSsdLp = "CableLengthSsdLp";

            /// <summary>
            ///     Cable length between Bushing and Antenna.
            /// </summary>
            public const string CableLengthBushingAntenna = "CableLengthBushingAntenna";

            /// <summary>
            ///     Cable length between Lp and Antenna.
            /// </summary>
            public const string CableLengthLpAntenna = "CableLengthLpAntenna";

            /// <summary>
            ///     Cable length between Client and Antenna.
            /// </summary>
            public const string CableLengthClientAntenna = "CableLengthClientAntenna";
        }

        /// <summary>
        ///     Strings used in Client composition.
        /// </summary>
        public struct ClientComposition
        {
            /// <summary>
            ///     Name for Client composition, used for user-selection.
            /// </summary>
            public const string Name = "ClientComposition";
        }

        /// <summary>
        ///     Strings used in Client selection.
        /// </summary>
        public struct ClientSelectorComposition
        {
            /// <summary>
            ///     Name for Client selection, used for user-selection.
            /// </summary>
            public const string Name = "ClientSelectorComposition";

            /// <summary>
            ///     Placement option(indoor,outdoor).
            /// </summary>
            public const string Placement = "PlacementOption";

            /// <summary>
            ///     Indicator for selecting a internal or external antenna.
            /// </summary>
            public const string InternalAntenna = "InternalAntenna";

            /// <summary>
            ///     Indicator for selecting a cable.
            /// </summary>
            public const string CableType = "CableType";

            /// <summary>
            ///     Client with all its settings.
            /// </summary>
            public const string Client = "Client";
        }

        /// <summary>
        ///     Strings used in Device accessories.
        /// </summary>
        public struct DeviceAccessories
        {
            /// <summary>
            ///     Bool if the Multion uses a redundant controller.
            /// </summary>
            public const string ControllerRedundant = "ControllerRedundant";

            /// <summary>
            ///     String which Sfp port count is needed.
            /// </summary>
            public const string SfpPortsCount = "SfpPortsCount";

            /// <summary>
            ///     Selected sfp port for first sfp port.
            /// </summary>
            public const string SfpPortFirst = "SfpPortFirst";

            /// <summary>
            ///     Selected sfp port for second sfp port.
            /// </summary>
            public const string SfpPortSecond = "SfpPortSecond";

            /// <summary>
            ///     Warning for a missing plug.
            /// </summary>
            public const string DevicePlug = "DevicePlug";

            /// <summary>
            ///     Warning for a missing key plug.
            /// </summary>
            public const string KeyPlug = "KeyPlug";

            /// <summary>
            ///     Flag for a needed montage kit.
            /// </summary>
            public const string MontageKit = "MontageKit";
        }

        /// <summary>
        ///     Strings used in Device composition.
        /// </summary>
        public struct DeviceComposition
        {
            /// <summary>
            ///     Name for Device composition, used for user-selection.
            /// </summary>
            public const string Name = "DeviceComposition";
        }

        /// <summary>
        ///     Strings used page selection.
        /// </summary>
        public struct DeviceConfiguratorPage
        {
            /// <summary>
            ///     Name for Iwlan-Configurator, used for user-selection.
            /// </summary>
            public const string Name = "DeviceConfiguratorPage";
        }

        /// <summary>
        ///     Strings used in Device page.
        /// </summary>
        public struct DevicePage
        {
            /// <summary>
            ///     Name for Device page, used for user-selection.
            /// </summary>
            public const string Name = "DevicePage";

            /// <summary>
            ///     Country for the country-specific field.
            /// </summary>
            public const string Country = "Country";

            /// <summary>
            ///     Internal iso name of the country for the country-specific field.
            ///     <para>
            ///         This property is used internally in the logic. It has to be present in the xaml file but is not shown
            ///         in the ui.
            ///     </para>
            /// </summary>
            public const string InternalCountryIso = "InternalCountryIso";

            /// <summary>
            ///     Warning for a missing key plug.
            /// </summary>
            public const string KeyPlugWarning = "KeyPlugWarning";

            /// <summary>
            ///     Warning for wrong antenna Connection count.
            /// </summary>
            public const string AntennaConnectionCountWarning = "AntennaConnectionCountWarning";

            /// <summary>
            /// Flag for defining if Rcoax is needed
            /// </summary>
            public const string NeedRcoax = "NeedRcoax";
        }

        /// <summary>
        ///     Strings used in summary.
        /// </summary>
        public struct Globals
        {
            /// <summary>
            ///     Error summary for Error page.
            /// </summary>
            public const string Error = "Error";

            /// <summary>
            ///     Selected Device.
            /// </summary>
            public const string Device = "Device";

            /// <summary>
            ///     Count of selected devices.
            /// </summary>
            public const string Count = "Count";

            /// <summary>
            ///     List of Available interfaces.
            /// </summary>
            public const string InterfaceList = "InterfaceList";

            /// <summary>
            ///     List of Available antennas.
            /// </summary>
            public const string AntennaList = "AntennaList";

            /// <summary>
            ///     Info-Text for user.
            /// </summary>
            public const string InfoText = "InfoText";
        }

        /// <summary>
        ///     Strings used in Interface page.
        /// </summary>
        public struct InterfacePage
        {
            /// <summary>
            ///     Name for InterfacePage 1, used for user-selection.
            /// </summary>
            public const string Name1 = "InterfacePage1";
        }

        /// <summary>
        ///     String used in Overview page.
        /// </summary>
        public struct OverviewPage
        {
            /// <summary>
            ///     Name for Overview page, used for user-selection.
            /// </summary>
            public const string Name = "OverviewPage";
        }

        /// <summary>
        ///     String used in Result page.
        /// </summary>
        public struct ResultPage
        {
            /// <summary>
            ///     Name for Result page, used for user-selection.
            /// </summary>
            public const string Name = "ResultPage";
        }

        /// <summary>
        ///     Strings used page selection.
        /// </summary>
        public struct SystemConfiguratorPage
        {
            /// <summary>
            ///     Name for Iwlan-Configurator Page.
            /// </summary>
            public const string Name = "SystemConfiguratorPage";

            /// <summary>
            ///     Country for the country-specific field.
            /// </summary>
            public const string Country = "Country";

            /// <summary>
            ///     Flag if IpCf is needed.
            /// </summary>
            public const string NeedIpcfMc = "NeedIpcfMc";

            /// <summary>
            /// Flag if RCoax is needed
            /// </summary>
            public const string NeedRcoax = "NeedRcoax";

            /// <summary>
            /// Flag if real time is needed
            /// </summary>
            public const string NeedRealTime = "NeedRealTime";

            /// <summary>
            ///     Internal iso name of the country for the country-specific field.
            ///     <para>
            ///         This property is used internally in the logic. It has to be present in the xaml file but is not shown
            ///         in the ui.
            ///     </para>
            /// </summary>
            public const string InternalCountryIso = "InternalCountryIso";
        }
    }
}
