/*
 * Walks an XML configuration document top-down, from a Configuration root through PROJECT,
 * Stations, Station, StationContent, Rack or UnboundAccessory, Modules and Module, down to leaf
 * elements. Each Visit method first checks that its element has the expected local name. It then
 * hands each direct child, chosen by local name, to the next Visit method, and children it does
 * not recognize are skipped without notice. The leaf handlers for MLFB, Accessory, Interface,
 * property values and rack values are empty, so a subclass overrides them to gather data while the
 * base class does the navigation. GetProperty and the nested Xml constants supply the names this
 * walk and its callers use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Cyravex.Xml;

namespace Cyravex.SelectionTool.Platform.File {
    /// <summary>
    /// Holds no state of its own, and every method is virtual. A subclass can override any handler;
    /// an override that calls the base keeps the descent going below that element.
    /// </summary>
    public class SimaticSelectionToolXmlVisitor {
        /// <summary>
        /// Entry point that takes the document root. A root whose local name is not Configuration
        /// is ignored, and only its direct PROJECT children are followed, so a PROJECT nested
        /// deeper is never reached.
        /// </summary>
        public virtual void Visit(XElement element) {
            // Names are compared by local name with ordinal, case-sensitive string equality, so
            // namespaces are ignored but an element named "Project" would not match "PROJECT".
            if (Xml.Element.Configuration != element.Name.LocalName) return;
            foreach (var child in element.Elements()) {
                if (Xml.Element.Project == child.Name.LocalName) VisitProject(child);
            }
        }

        /// <summary>
        /// Empty here. It is reached both from a Module's Accessory children and from an
        /// UnboundAccessory's children, so an override sees both kinds and can tell them apart
        /// through element.Parent.
        /// </summary>
        public virtual void VisitAccessory(XElement element) {
        }

        /// <summary>
        /// Empty here, and called only for Interface children of a Module; the
        /// Xml.Attribute.Interface constants name attributes for this element.
        /// </summary>
        public virtual void VisitInterface(XElement element) {
        }

        /// <summary>
        /// Empty here, and called only for MLFB children of a Module. An MLFB directly under a Rack
        /// goes to VisitRackChild instead.
        /// </summary>
        public virtual void VisitMlfb(XElement element) {
        }

        /// <summary>
        /// Passes a Module's MLFB, Accessory, Interface and Property children to their handlers.
        /// Other children are not visited, and neither are the Module's own attributes.
        /// </summary>
        public virtual void VisitModule(XElement element) {
            // VisitModules passes every child here unchecked, so this guard is what drops siblings
            // that are not Module elements.
            if (Xml.Element.Module != element.Name.LocalName) return;
            foreach (var child in element.Elements()) {
                switch (child.Name.LocalName) {
                    case Xml.Element.Article.Mlfb:
                        VisitMlfb(child);
                        break;

                    case Xml.Element.Accessory:
                        VisitAccessory(child);
                        break;

                    case Xml.Element.Interface:
                        VisitInterface(child);
                        break;

                    case Xml.Element.Property.Self:
                        VisitProperty(child);
                        break;
                }
            }
        }

        /// <summary>
        /// Forwards every child without filtering; the name check at the top of VisitModule does
        /// the filtering.
        /// </summary>
        public virtual void VisitModules(XElement element) {
            if (Xml.Element.Modules != element.Name.LocalName) return;
            foreach (var child in element.Elements()) {
                VisitModule(child);
            }
        }

        /// <summary>
        /// Visits a PROJECT's own Property block and its Stations list in document order; other
        /// children are skipped.
        /// </summary>
        public virtual void VisitProject(XElement element) {
            if (Xml.Element.Project != element.Name.LocalName) return;
            foreach (var child in element.Elements()) {
                switch (child.Name.LocalName) {
                    case Xml.Element.Property.Self:
                        VisitProperty(child);
                        break;

                    case Xml.Element.Stations:
                        VisitStations(child);
                        break;
                }
            }
        }

        /// <summary>
        /// Property blocks are reached from PROJECT, Station and Module, so an override of
        /// VisitPropertyChild sees values at all three levels and can use element.Parent to tell
        /// them apart. Names declared in Property but absent from All, such as PackAddressRoom or
        /// OptionenHandling, are not passed on.
        /// </summary>
        public virtual void VisitProperty(XElement element) {
            if (Xml.Element.Property.Self != element.Name.LocalName) return;
            foreach (var child in element.Elements()) {
                var elementName = child.Name.LocalName;
                // All is an iterator, so each child restarts it and scans its 26 names in order. A
                // child is passed on only on an exact, case-sensitive match.
                if (Xml.Element.Property.All.Any(p => p == elementName)) VisitPropertyChild(child);
            }
        }

        /// <summary>
        /// Empty here. It receives one recognized value element from a Property block, for example
        /// the NAME child of a Station's Property.
        /// </summary>
        public virtual void VisitPropertyChild(XElement element) {
        }

        /// <summary>
        /// Sends a Rack's MLFB, CentralRack and NAME children to VisitRackChild and its Modules
        /// list down to VisitModules. SlotCount and any other children are not visited.
        /// </summary>
        public virtual void VisitRack(XElement element) {
            if (Xml.Element.Rack.Self != element.Name.LocalName) return;

            foreach (var child in element.Elements()) {
                switch (child.Name.LocalName) {
                    case Xml.Element.Article.Mlfb:
                    // The stacked case labels share one handler, so an override of VisitRackChild
                    // tells the three names apart by element.Name.LocalName.
                    case Xml.Element.Rack.CentralRack:
                    case Xml.Element.Rack.Name:
                        VisitRackChild(child);
                        break;

                    case Xml.Element.Modules:
                        VisitModules(child);
                        break;
                }
            }
        }

        /// <summary>
        /// Empty here, and called once for each MLFB, CentralRack or NAME child of a Rack.
        /// Rack.Name and Property.Name are both "NAME": a NAME directly under a Rack comes here,
        /// while one inside a Property block goes to VisitPropertyChild.
        /// </summary>
        public virtual void VisitRackChild(XElement element) {
        }

        /// <summary>
        /// Visits a Station's Property block and its StationContent; other children are skipped.
        /// </summary>
        public virtual void VisitStation(XElement element) {
            if (Xml.Element.Station != element.Name.LocalName) return;
            foreach (var child in element.Elements()) {
                switch (child.Name.LocalName) {
                    case Xml.Element.Property.Self:
                        VisitProperty(child);
                        break;

                    case Xml.Element.StationContent:
                        VisitStationContent(child);
                        break;
                }
            }
        }

        /// <summary>
        /// Sends StationContent's racks to VisitRack and its unbound accessories to
        /// VisitUnboundAccessory.
        /// </summary>
        public virtual void VisitStationContent(XElement element) {
            if (Xml.Element.StationContent != element.Name.LocalName) return;
            foreach (var child in element.Elements()) {
                switch (child.Name.LocalName) {
                    case Xml.Element.Rack.Self:
                        VisitRack(child);
                        break;

                    case Xml.Element.UnboundAccessory:
                        VisitUnboundAccessory(child);
                        break;
                }
            }
        }

        /// <summary>
        /// Follows only Station children; the switch with one case acts like an if.
        /// </summary>
        public virtual void VisitStations(XElement element) {
            if (Xml.Element.Stations != element.Name.LocalName) return;
            foreach (var child in element.Elements()) {
                switch (child.Name.LocalName) {
                    case Xml.Element.Station:
                        VisitStation(child);
                        break;
                }
            }
        }

        /// <summary>
        /// Forwards only Accessory children, to the same VisitAccessory handler used for
        /// accessories inside a Module.
        /// </summary>
        public virtual void VisitUnboundAccessory(XElement element) {
            if (Xml.Element.UnboundAccessory != element.Name.LocalName) return;
            foreach (var child in element.Elements()) {
                switch (child.Name.LocalName) {
                    case Xml.Element.Accessory:
                        VisitAccessory(child);
                        break;
                }
            }
        }

        /// <summary>
        /// Looks up one property value, taking either a Property element or an element that
        /// contains one. XElement.Element with a plain string matches only names without a
        /// namespace, unlike the LocalName checks in the Visit methods, and returns the first match
        /// when there are several. Example: GetProperty(station, Xml.Element.Property.Name) returns
        /// the NAME child of the station's first Property child.
        /// </summary>
        public static XElement GetProperty(XElement element, string propertyName) {
            XElement parent = Xml.Element.Property.Self == element.Name.LocalName
                                  ? element
                                  : element.Element(Xml.Element.Property.Self);
            // A missing Property block or a missing value yields a new NullXElement rather than
            // null, so the result is always an XElement.
            if (null == parent) return new NullXElement();
            XElement property = parent.Element(propertyName);
            if (null == property) return new NullXElement();
            return property;
        }

        /// <summary>
        /// The nested structs serve only as containers for constants and iterators, and none has
        /// instance fields. "Self" holds the name of the element a struct stands for.
        /// </summary>
        public struct Xml {
            public struct Element {
                public const string Accessory = "Accessory";
                public const string Configuration = "Configuration";
                public const string Interface = "Interface";
                public const string Module = "Module";
                public const string Modules = "Modules";
                public const string Project = "PROJECT";
                public const string Station = "Station";
                public const string StationContent = "StationContent";
                public const string Stations = "Stations";
                public const string UnboundAccessory = "UnboundAccessory";

                public struct Article {
                    public const string Mlfb = "MLFB";
                }

                /// <summary>
                /// Names of child elements inside a Property block; All lists the subset that
                /// VisitProperty passes on.
                /// </summary>
                public struct Property {
                    public const string Self = "Property";
                    public const string ActiveRearPanelBus = "ACTIVE_REAR_PANEL_BUS";
                    public const string Changed = "CHANGED";
                    public const string Created = "CREATED";
                    public const string Et200SPmeAdresseRaum = "ET200S_PME_Adresse_Raum";
                    public const string ExplosionZone = "EXPLOSION_ZONE";
                    public const string GleichzeitigkeitsFaktor = "GleichzeitigkeitsFaktor";
                    public const string MaxLengthRack = "MAX_LENGTH_RACK";
                    public const string ModuleUsageChannel = "MODULE_USAGE_CHANNEL";
                    public const string ModuleUsageFilter = "MODULE_USAGE_FILTER";
                    public const string ModuleUsageGeberCurrent = "MODULE_USAGE_GEBER_CURRENT";
                    public const string ModuleUsageHartVariable = "MODULE_USAGE_HART_VARIABLE";
                    public const string ModuleUsageOptionenHandlingWithoutReserveModule =
                        "MODULE_USAGE_OPTIONENHANDLING_WITHOUT_RESERVEMODULE";
                    public const string ModuleUsageStationName = "MODULE_USAGE_STATION_NAME";
                    public const string ModuleUsageSumCurrent = "MODULE_USAGE_SUM_CURRENT";
                    public const string ModuleUsageTensionText = "MODULE_USAGE_TENSION_TEXT";
                    public const string ModuleUsageTensionValue = "MODULE_USAGE_TENSION_VALUE";
                    public const string MountingOrientationHorizontal = "MOUNTING_ORIENTATION_HORIZONTAL";
                    public const string Name = "NAME";
                    public const string NetConfigurationPositionX = "NET_CONFIGURATION_POSITION_X";
                    public const string NetConfigurationPositionY = "NET_CONFIGURATION_POSITION_Y";
                    public const string Notices = "NOTICES";
                    public const string OptionenHandling = "OPTIONENHANDLING";
                    public const string OptionenHandlingReserve = "OPTIONENHANDLING_RESERVE";
                    public const string PackAddressRoom = "PACK_ADDRESS_ROOM";
                    public const string PropKeyModUsageAdressraum4SiIoLink =
                        "PROP_KEY_MOD_USAGE_ADRESSRAUM_4SI_IO_LINK";
                    public const string PropKeyModUsageEt200SSiAdressraum =
                        "PROP_KEY_MOD_USAGE_ET200S_SI_ADRESSRAUM";
                    public const string RedundancyIm = "REDUNDANCY_IM";
                    public const string RedundancyPs = "REDUNDANCY_PS";
                    public const string StationType = "STATION_TYP";
                    public const string TemperatureEt200Isp = "TEMPERATURE_ET200iSP";
                    public const string TemperatureEt200EcoPn = "TEMPERATURE_ET200ecoPN";
                    public const string TemperatureEt200Pro = "TEMPERATURE_ET200pro";
                    public const string TemperatureSiplus = "TEMPERATURE_SIPLUS";
                    public const string User = "USER";
                    /// <summary>
                    /// Each read builds a new lazy iterator that yields 26 names in a fixed order;
                    /// nothing is cached.
                    /// </summary>
                    public static IEnumerable<string> All {
                        get {
                            yield return ActiveRearPanelBus;
                            yield return Changed;
                            yield return Created;
                            yield return ExplosionZone;
                            yield return GleichzeitigkeitsFaktor;
                            yield return MaxLengthRack;
                            yield return ModuleUsageChannel;
                            yield return ModuleUsageFilter;
                            yield return ModuleUsageGeberCurrent;
                            yield return ModuleUsageHartVariable;
                            yield return ModuleUsageStationName;
                            yield return ModuleUsageSumCurrent;
                            yield return ModuleUsageTensionValue;
                            yield return MountingOrientationHorizontal;
                            yield return Name;
                            yield return NetConfigurationPositionX;
                            yield return NetConfigurationPositionY;
                            yield return Notices;
                            yield return RedundancyIm;
                            yield return RedundancyPs;
                            yield return StationType;
                            yield return TemperatureEt200Isp;
                            yield return TemperatureEt200EcoPn;
                            yield return TemperatureEt200Pro;
                            yield return TemperatureSiplus;
                            yield return User;
                        }
                    }
                }

                /// <summary>
                /// Names of a Rack element and its children; VisitRack routes CentralRack and NAME
                /// to VisitRackChild.
                /// </summary>
                public struct Rack {
                    public const string Self = "Rack";
                    public const string CentralRack = "CentralRack";
                    public const string Name = "NAME";
                    /// <summary>
                    /// VisitRack has no case for this name, so a SlotCount child is never visited.
                    /// </summary>
                    public const string SlotCount = "SlotCount";
                }
            }

            /// <summary>
            /// Text values of elements rather than element names; nothing in this class reads them.
            /// </summary>
            public struct ElementValues {
                public struct Property {
                    public struct StationType {
                        public struct Device {
                            /// <summary>
                            /// Yields 11 device values, the S7 group first and then Et200. ET200S
                            /// appears through Et200.S.Self, and the Addressraum strings are not
                            /// part of this list.
                            /// </summary>
                            public static IEnumerable<string> All {
                                get {
                                    yield return S7.S300;
                                    yield return S7.S400;
                                    yield return S7.S400H;
                                    yield return S7.S1200;
                                    yield return S7.Mec;
                                    yield return Et200.Eco;
                                    yield return Et200.EcoPn;
                                    yield return Et200.Isp;
                                    yield return Et200.M;
                                    yield return Et200.Pro;
                                    yield return Et200.S.Self;
                                }
                            }

                            public struct Et200 {
                                public const string Eco = "ET200eco";
                                public const string EcoPn = "ET200ecoPN";
                                public const string Isp = "ET200iSP";
                                public const string M = "ET200M";
                                public const string Pro = "ET200pro";

                                public struct S {
                                    public const string Self = "ET200S";

                                    public struct Addressraum {
                                        public const string Input1Byte = "1 Byte Input";
                                        public const string Input1ByteOutput1Byte = "1 Byte Input / 1 Byte Output";
                                        public const string Input4Bytes = "4 Byte Input";
                                        public const string Input4BytesOutput4Bytes = "4 Byte Input / 4 Byte Output";
                                        public const string Input8BytesOutput8Bytes = "8 Byte Input / 8 Byte Output";
                                        public const string Input16BytesOutput16Bytes = "16 Byte Input / 16 Byte Output";
                                        public const string Input32BytesOutput32Bytes = "32 Byte Input / 32 Byte Output";
                                        public const string Output1Byte = "1 Byte Output";
                                        public const string Output4Bytes = "4 Byte Output";
                                    }
                                }
                            }

                            public struct S7 {
                                public const string S1200 = "S7-1200";
                                public const string S300 = "S7-300";
                                public const string S400 = "S7-400";
                                public const string S400H = "S7-400H";
                                public const string Mec = "S7-mEC";
                            }
                        }

                        public struct Network {
                            public const string IndustrialEthernet = "INDUSTRIAL_ETHERNET";
                            public const string Profibus = "PROFIBUS";
                            public const string Profinet = "PROFINET";

                            /// <summary>
                            /// Yields the three network values in declared order.
                            /// </summary>
                            public static IEnumerable<string> All {
                                get {
                                    yield return IndustrialEthernet;
                                    yield return Profibus;
                                    yield return Profinet;
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Attribute names, grouped by the element that carries them. The Visit methods never
            /// read attributes, so a handler reads them itself using these names.
            /// </summary>
            public struct Attribute {
                public struct Accessory {
                    public const string ArticleAutomaticCreation = "ARTICLE_AUTOMATIC_CREATION";
                    public const string Count = "Count";
                }

                public struct Interface {
                    public const string Address = "Address";
                    public const string BusName = "Busname";
                    public const string OperationMode = "OperationMode";
                    public const string Subnet = "Subnet";
                }

                public struct Module {
                    public const string Slot = "Slot";
                }
            }
        }
    }
}
