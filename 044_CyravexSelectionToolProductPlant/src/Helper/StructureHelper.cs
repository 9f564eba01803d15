/*
 * Serves as the lookup layer that triggered actions use on the plant configuration graph. Each
 * method finds one page, list or option, either by page name and option name through
 * UserSelectionStructureHelper or by following parent and child links through
 * UserSelectionConfiguratorHelper. Most are extension methods on IGraph, so callers can write
 * model.GetCpuMlfbOption() as well as the static form. System choices and front plugs are
 * translated by the single private GetMappedValue against DatabaseMappings dictionaries. Units and
 * interface modules sit on different pages and are joined only by list position in GetUnitImPairs.
 * Bool checks go through ValueIsEqualTo(true) rather than reading Value.
 */
namespace Cyravex.SelectionTool.Product.PlantConfigurator.Helper
{
    using System.Collections.Generic;
    using System.Linq;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Graph;
    using Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation;
    using Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

    /// <summary>
    /// Finds the pages, lists and options of the plant configuration that PlantConfigurationFactory
    /// builds, by their structure names, and reads the selections made in them. The System page
    /// options hold resource keys; the "Selected...DeviceType" methods map them to device types
    /// through DatabaseMappings and give null while nothing mappable is chosen.
    /// </summary>
    internal static class StructureHelper
    {
        #region Ids

        /// <summary>
        /// Each id is the StructureNames constant of the same option, so a node name compares equal
        /// to either form.
        /// </summary>
        public const string ControlDeviceTypeId = StructureNames.System.Control;
        public const string PeripheryInsideDeviceTypeId = StructureNames.System.PeripheryInside;
        public const string PeripheryOutsideDeviceTypeId = StructureNames.System.PeripheryOutside;
        public const string ChooseSoftwareId = StructureNames.System.ChooseSoftware;
        public const string CpuMlfbId = StructureNames.CpuIm.Cpu;
        public const string ImMlfbId = StructureNames.Im.ImMlfb;
        public const string UnitToConnectToId = StructureNames.Unit.UnitToConnectTo;
        public const string Step7GroupId = StructureNames.Software.Step7.GroupName;
        public const string WinCcGroupId = StructureNames.Software.WinCc.GroupName;

        /// <summary>
        /// Node names the triggered actions react to, and the property keys they store on options.
        /// </summary>
        public static class NodeNames
        {
            /// <summary>
            /// Names of the lists and options whose changes the triggered actions list in their
            /// Triggers; each equals a StructureNames constant.
            /// </summary>
            public const string AsiUnits = StructureNames.AsInterface.AsiUnits;
            public const string Communication = StructureNames.System.Communication;
            public const string Control = StructureNames.System.Control;
            public const string Cpu = StructureNames.CpuIm.Cpu;
            /// <summary>
            /// The only entry taken from Constants.Properties instead of StructureNames, that is a
            /// property key rather than an option name.
            /// </summary>
            public const string DeviceType = Constants.Properties.DeviceType;
            public const string EqualIms = StructureNames.CpuIm.EqualIms;
            public const string EqualOutsideIms = StructureNames.CpuIm.EqualOutsideIms;
            public const string ImMlfb = StructureNames.Im.ImMlfb;
            public const string MaxWidth = StructureNames.System.MaxWidth;
            public const string ModuleMlfb = StructureNames.ModuleRow.ModuleMlfb;
            public const string OutsideIms = StructureNames.CpuIm.OutsideIms;
            /// <summary>
            /// Periphery names the inside periphery option, the same value as
            /// PeripheryInsideDeviceTypeId; PeripheryOutside below names the outside one.
            /// </summary>
            public const string Periphery = StructureNames.System.PeripheryInside;
            public const string PeripheryOutside = StructureNames.System.PeripheryOutside;
            public const string SignalCount = StructureNames.ModuleRow.Count;
            public const string UnitModules = StructureNames.Unit.UnitModules;
            /// <summary>
            /// Also used as a property key: CpuImUnitNames stores a unit name under it on an IM's
            /// MLFB option, and removes it again there.
            /// </summary>
            public const string UnitName = StructureNames.Unit.UnitName;
            public const string UnitReserve = StructureNames.Unit.Reserve;
            public const string UnitToConnectTo = StructureNames.Unit.UnitToConnectTo;
            public const string Units = StructureNames.DecentralModules.Units;
        }

        #endregion

        #region System page

        /// <summary>
        /// Each System page getter reads one option of the page named StructureNames.System.Name;
        /// the string ones are the inputs of the mapped lookups further below.
        /// </summary>
        public static UserSelectionConfiguratorOptionalString GetControlOption(this IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, StructureNames.System.Name, StructureNames.System.Control);
        }

        public static UserSelectionConfiguratorOptionalString GetPeripheryInsideOption(this IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, StructureNames.System.Name, StructureNames.System.PeripheryInside);
        }

        public static UserSelectionConfiguratorOptionalString GetPeripheryOutsideOption(this IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, StructureNames.System.Name, StructureNames.System.PeripheryOutside);
        }

        public static UserSelectionConfiguratorOptionalString GetCommunicationOption(this IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, StructureNames.System.Name, StructureNames.System.Communication);
        }

        public static UserSelectionConfiguratorOptionalBool GetAsInterfaceOption(this IGraph model)
        {
            return UserSelectionStructureHelper.GetBoolOnPage(model, StructureNames.System.Name, StructureNames.System.AsInterface);
        }

        public static UserSelectionConfiguratorOptionalBool GetFailsafeOption(this IGraph model)
        {
            return UserSelectionStructureHelper.GetBoolOnPage(model, StructureNames.System.Name, StructureNames.System.Failsafe);
        }

        /// <summary>
        /// True only when the fail-safe option compares equal to true, the same test every bool
        /// check in this class uses.
        /// </summary>
        public static bool IsFailsafeSelected(this IGraph model)
        {
            return GetFailsafeOption(model).ValueIsEqualTo(true);
        }

        public static bool IsChooseSoftwareSelected(this IGraph model)
        {
            // The choose-software option has no getter of its own here and is read inline.
            return UserSelectionStructureHelper.GetBoolOnPage(model, StructureNames.System.Name, StructureNames.System.ChooseSoftware).ValueIsEqualTo(true);
        }

        public static int GetSystemMaxWidth(this IGraph model)
        {
            // Returns Value itself, with no default for an empty option, unlike the unit factor,
            // which falls back through GetValueOrDefault.
            return UserSelectionStructureHelper.GetIntOnPage(model, StructureNames.System.Name, StructureNames.System.MaxWidth).Value;
        }

        public static int GetSystemReserve(this IGraph model)
        {
            // The system-wide reserve, read from the System page; each unit also has its own
            // reserve option further below.
            return UserSelectionStructureHelper.GetIntOnPage(model, StructureNames.System.Name, StructureNames.System.Reserve).Value;
        }

        public static bool HasControlDeviceType(this IGraph model)
        {
            // The Has... checks are true exactly when the matching GetSelected... lookup maps to a
            // non-null device type, so an unmapped choice counts as none.
            return null != GetSelectedControlDeviceType(model);
        }

        public static bool HasPeripheryInsideDeviceType(this IGraph model)
        {
            return null != GetSelectedPeripheryInsideDeviceType(model);
        }

        public static bool HasPeripheryOutsideDeviceType(this IGraph model)
        {
            return null != GetSelectedPeripheryOutsideDeviceType(model);
        }

        /// <summary>
        /// Null for "no control" and while nothing is chosen.
        /// </summary>
        public static string GetSelectedControlDeviceType(this IGraph model)
        {
            return GetMappedValue(GetControlOption(model), DatabaseMappings.SystemToDeviceType);
        }

        public static string GetSelectedPeripheryInsideDeviceType(this IGraph model)
        {
            // Inside and outside periphery use the same SystemToDeviceType dictionary as the
            // control, applied to a different option.
            return GetMappedValue(GetPeripheryInsideOption(model), DatabaseMappings.SystemToDeviceType);
        }

        public static string GetSelectedPeripheryOutsideDeviceType(this IGraph model)
        {
            return GetMappedValue(GetPeripheryOutsideOption(model), DatabaseMappings.SystemToDeviceType);
        }

        /// <summary>
        /// The device type of an AS-i master plugged into the controller; null for a controller
        /// without one.
        /// </summary>
        public static string GetSelectedAsiMasterTypeForControlDeviceType(this IGraph model)
        {
            // Reads the same control option as GetSelectedControlDeviceType but maps it through
            // SystemToAsiMasterDeviceType, so one System choice can yield both a device type and
            // an AS-i master type.
            return GetMappedValue(GetControlOption(model), DatabaseMappings.SystemToAsiMasterDeviceType);
        }

        public static string GetSelectedPeripheryInsideAsiDeviceType(this IGraph model)
        {
            // The AS-i mapping applied to the inside periphery choice; a choice without an entry
            // gives null.
            return GetMappedValue(GetPeripheryInsideOption(model), DatabaseMappings.SystemToAsiMasterDeviceType);
        }

        public static string GetSelectedPeripheryOutsideAsiDeviceType(this IGraph model)
        {
            return GetMappedValue(GetPeripheryOutsideOption(model), DatabaseMappings.SystemToAsiMasterDeviceType);
        }

        /// <summary>
        /// "Profinet" or "Profibus", or null while no communication is chosen.
        /// </summary>
        public static string GetSelectedNetworkType(this IGraph model)
        {
            // Maps the communication option through NetworkTypeMapping, so an option value without
            // an entry gives null just like no choice.
            return GetMappedValue(GetCommunicationOption(model), DatabaseMappings.NetworkTypeMapping);
        }

        /// <summary>
        /// Gives null in three cases: the option has no value, its value is null, or the value is
        /// not a key of the mapping. E.g. a control choice missing from SystemToDeviceType gives
        /// null instead of an exception, and the Has... checks rely on that.
        /// </summary>
        private static string GetMappedValue(UserSelectionConfiguratorOptionalString option, IDictionary<string, string> mapping)
        {
            string mappedValue;
            if (!option.HasValue || null == option.Value || !mapping.TryGetValue(option.Value, out mappedValue))
            {
                return null;
            }

            return mappedValue;
        }

        #endregion

        #region Central and decentral modules

        public static UserSelectionConfiguratorList GetCentralModulesList(this IGraph model)
        {
            // The list whose elements are the central module rows;
            // DecentralModulesTemperatureOptionVisibility walks it in order.
            return UserSelectionStructureHelper.GetListOnPage(model, StructureNames.CentralModules.Name, StructureNames.CentralModules.Modules);
        }

        public static UserSelectionConfiguratorOptionalString GetCentralModulesFrontPlugOption(this IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, StructureNames.CentralModules.Name, StructureNames.CentralModules.FrontPlug);
        }

        /// <summary>
        /// The inside and outside decentral pages each carry a front plug option under the same
        /// option name, told apart by page name.
        /// </summary>
        public static UserSelectionConfiguratorOptionalString GetDecentralInsideModulesFrontPlugOption(this IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, StructureNames.DecentralModules.NameInside, StructureNames.DecentralModules.FrontPlug);
        }

        public static UserSelectionConfiguratorOptionalString GetDecentralOutsideModulesFrontPlugOption(this IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, StructureNames.DecentralModules.NameOutside, StructureNames.DecentralModules.FrontPlug);
        }

        /// <summary>
        /// The front connector article group of the chosen front plug, or null while the option is
        /// hidden or empty.
        /// </summary>
        public static string GetSelectedCentralModulesFrontPlugArticleGroup(this IGraph model)
        {
            return GetFrontPlugArticleGroup(GetCentralModulesFrontPlugOption(model));
        }

        public static string GetSelectedDentralModulesFrontPlugArticleGroup(this IGraph model)
        {
            return GetFrontPlugArticleGroup(GetDecentralInsideModulesFrontPlugOption(model));
        }

        /// <summary>
        /// Visibility is checked first, so a hidden front plug gives null even while it still holds
        /// a value; a visible one goes through FrontPlugArticleGroupMapping.
        /// </summary>
        private static string GetFrontPlugArticleGroup(UserSelectionConfiguratorOptionalString frontPlugOption)
        {
            return frontPlugOption.Visible ? GetMappedValue(frontPlugOption, DatabaseMappings.FrontPlugArticleGroupMapping) : null;
        }

        public static UserSelectionConfiguratorOptionalString GetNoProfinetIrtSupport(this IGraph model)
        {
            // Read from the inside decentral page only.
            return UserSelectionStructureHelper.GetStringOnPage(model, StructureNames.DecentralModules.NameInside, StructureNames.DecentralModules.NoProfinetIrtSupport);
        }

        public static UserSelectionConfiguratorOptionalInt GetMinLoadGroupsOption(this IGraph model, string pageName)
        {
            // Takes the page name, so the same option name serves either decentral page.
            return UserSelectionStructureHelper.GetIntOnPage(model, pageName, StructureNames.DecentralModules.MinLoadGroups);
        }

        /// <summary>
        /// GetUnitsList and GetOutsideUnitsList return the list itself, while GetAllUnits below
        /// returns its ordered elements.
        /// </summary>
        public static UserSelectionConfiguratorList GetUnitsList(this IGraph model)
        {
            return UserSelectionStructureHelper.GetListOnPage(model, StructureNames.DecentralModules.NameInside, StructureNames.DecentralModules.Units);
        }

        public static UserSelectionConfiguratorList GetOutsideUnitsList(this IGraph model)
        {
            return UserSelectionStructureHelper.GetListOnPage(model, StructureNames.DecentralModules.NameOutside, StructureNames.DecentralModules.Units);
        }

        /// <summary>
        /// The units of a decentral modules page ("DecentralModules" or "DecentralModulesOutside"),
        /// in list order.
        /// </summary>
        public static IEnumerable<UserSelectionConfiguratorListElement> GetAllUnits(this IGraph model, string pageName)
        {
            // Fetches the unit list by page name, so passing
            // StructureNames.DecentralModules.NameInside or NameOutside selects the page.
            var units = UserSelectionStructureHelper.GetListOnPage(model, pageName, StructureNames.DecentralModules.Units);
            return UserSelectionConfiguratorListHelper.GetOrderedChildren(model, units);
        }

        /// <summary>
        /// The module rows of all units of a decentral modules page, unit by unit in list order.
        /// </summary>
        public static IEnumerable<UserSelectionConfiguratorListElement> GetAllUnitModuleRows(this IGraph model, string pageName)
        {
            // SelectMany flattens unit by unit; e.g. unit 1 with rows a and b and unit 2 with row
            // c give a, b, c. ToList takes the rows at call time, so rows added later are not in
            // the returned list.
            return GetAllUnits(model, pageName)
                .SelectMany(unit => UserSelectionConfiguratorListHelper.GetOrderedChildren(model, GetUnitModulesList(model, unit)))
                .ToList();
        }

        /// <summary>
        /// The page whose unit list holds the unit.
        /// </summary>
        public static UserSelectionConfiguratorComposition GetPageOfUnit(this IGraph model, UserSelectionConfiguratorListElement unit)
        {
            // Two steps up: first the unit's parent list, then that list's parent, cast to a
            // composition. The cast throws InvalidCastException if that parent is of another type.
            var units = UserSelectionConfiguratorListHelper.GetParentList(model, unit);
            return (UserSelectionConfiguratorComposition)UserSelectionConfiguratorHelper.GetParent(model, units);
        }

        /// <summary>
        /// The unit an option of a unit belongs to.
        /// </summary>
        public static UserSelectionConfiguratorListElement GetUnitFromOption(this IGraph model, UserSelectionConfiguratorBusinessObject unitOption)
        {
            // One step up from an option that sits directly under a unit; a parent that is not a
            // list element makes the cast throw InvalidCastException.
            return (UserSelectionConfiguratorListElement)UserSelectionConfiguratorHelper.GetParent(model, unitOption);
        }

        public static UserSelectionConfiguratorOptionalString GetUnitNameOption(this IGraph model, UserSelectionConfiguratorComposition unit)
        {
            return UserSelectionStructureHelper.GetChildString(model, unit, StructureNames.Unit.UnitName);
        }

        public static string GetSelectedUnitName(this IGraph model, UserSelectionConfiguratorComposition unit)
        {
            // Gives string.Empty for a unit with no name, so a caller such as CpuImUnitNames
            // writes an empty label rather than null.
            return GetUnitNameOption(model, unit).GetValueOrDefault(string.Empty);
        }

        public static UserSelectionConfiguratorOptionalInt GetUnitFactorOption(this IGraph model, UserSelectionConfiguratorComposition unit)
        {
            return UserSelectionStructureHelper.GetChildInt(model, unit, StructureNames.Unit.Factor);
        }

        /// <summary>
        /// How many times the unit is built; 1 while the factor has no value.
        /// </summary>
        public static int GetSelectedUnitFactor(this IGraph model, UserSelectionConfiguratorComposition unit)
        {
            return GetUnitFactorOption(model, unit).GetValueOrDefault(DefaultValues.MinValueForFactor);
        }

        public static UserSelectionConfiguratorList GetUnitModulesList(this IGraph model, UserSelectionConfiguratorComposition unit)
        {
            // The unit's own module list, whose elements are the module rows that
            // GetAllUnitModuleRows collects.
            return UserSelectionStructureHelper.GetChildList(model, unit, StructureNames.Unit.UnitModules);
        }

        public static UserSelectionConfiguratorOptionalInt GetUnitMaxWidthOption(this IGraph model, UserSelectionConfiguratorComposition unit)
        {
            // The per-unit settings are direct children of the unit composition, each found by its
            // StructureNames.Unit option name.
            return UserSelectionStructureHelper.GetChildInt(model, unit, StructureNames.Unit.MaxWidth);
        }

        public static UserSelectionConfiguratorOptionalString GetUnitModuleDistanceOption(this IGraph model, UserSelectionConfiguratorComposition unit)
        {
            return UserSelectionStructureHelper.GetChildString(model, unit, StructureNames.Unit.ModuleDistance);
        }

        public static UserSelectionConfiguratorOptionalInt GetUnitReserveOption(this IGraph model, UserSelectionConfiguratorComposition unit)
        {
            return UserSelectionStructureHelper.GetChildInt(model, unit, StructureNames.Unit.Reserve);
        }

        public static UserSelectionConfiguratorOptionalBool GetConnectToUnitOption(this IGraph model, UserSelectionConfiguratorComposition unit)
        {
            return UserSelectionStructureHelper.GetChildBool(model, unit, StructureNames.Unit.ConnectToUnit);
        }

        public static UserSelectionConfiguratorOptionalString GetUnitToConnectToOption(this IGraph model, UserSelectionConfiguratorComposition unit)
        {
            return UserSelectionStructureHelper.GetChildString(model, unit, StructureNames.Unit.UnitToConnectTo);
        }

        #endregion

        #region Module rows

        /// <summary>
        /// The module row an option of a row belongs to.
        /// </summary>
        public static UserSelectionConfiguratorListElement GetModuleRowFromChild(this IGraph model, UserSelectionConfiguratorBusinessObject moduleRowOption)
        {
            // The same one-step parent lookup as GetUnitFromOption, cast to the list element of a
            // module row.
            return (UserSelectionConfiguratorListElement)UserSelectionConfiguratorHelper.GetParent(model, moduleRowOption);
        }

        public static UserSelectionConfiguratorOptionalString GetModuleScopeOption(this IGraph model, UserSelectionConfiguratorComposition moduleRow)
        {
            // Each module row option is a direct child of the row, found by its
            // StructureNames.ModuleRow option name.
            return UserSelectionStructureHelper.GetChildString(model, moduleRow, StructureNames.ModuleRow.ModuleScope);
        }

        public static UserSelectionConfiguratorOptionalString GetModuleTypeOption(this IGraph model, UserSelectionConfiguratorComposition moduleRow)
        {
            return UserSelectionStructureHelper.GetChildString(model, moduleRow, StructureNames.ModuleRow.ModuleType);
        }

        public static UserSelectionConfiguratorOptionalString GetMlfbOption(this IGraph model, UserSelectionConfiguratorComposition moduleRow)
        {
            return UserSelectionStructureHelper.GetChildString(model, moduleRow, StructureNames.ModuleRow.ModuleMlfb);
        }

        public static UserSelectionConfiguratorOptionalInt GetCountOption(this IGraph model, UserSelectionConfiguratorComposition moduleRow)
        {
            return UserSelectionStructureHelper.GetChildInt(model, moduleRow, StructureNames.ModuleRow.Count);
        }

        public static UserSelectionConfiguratorOptionalInt GetCount2Option(this IGraph model, UserSelectionConfiguratorComposition moduleRow)
        {
            // A second count option of the row, read the same way as the first.
            return UserSelectionStructureHelper.GetChildInt(model, moduleRow, StructureNames.ModuleRow.Count2);
        }

        public static UserSelectionConfiguratorOptionalString GetConnectionTypeOption(this IGraph model, UserSelectionConfiguratorComposition moduleRow)
        {
            return UserSelectionStructureHelper.GetChildString(model, moduleRow, StructureNames.ModuleRow.ConnectionType);
        }

        public static UserSelectionConfiguratorOptionalBool GetTemperatureOption(this IGraph model, UserSelectionConfiguratorComposition moduleRow)
        {
            return UserSelectionStructureHelper.GetChildBool(model, moduleRow, StructureNames.ModuleRow.Temperature);
        }

        /// <summary>
        /// Null while the connection type is hidden or empty.
        /// </summary>
        public static string GetSelectedConnectionType(this IGraph model, UserSelectionConfiguratorComposition moduleRow)
        {
            var connectionTypeOption = GetConnectionTypeOption(model, moduleRow);
            // Both conditions are needed: a hidden option that still holds a value gives null, and
            // so does a shown empty one.
            return connectionTypeOption.Visible && connectionTypeOption.HasValue ? connectionTypeOption.Value : null;
        }

        /// <summary>
        /// A hidden temperature option counts as not selected.
        /// </summary>
        public static bool IsTemperatureSelected(this IGraph model, UserSelectionConfiguratorComposition moduleRow)
        {
            var temperatureOption = GetTemperatureOption(model, moduleRow);
            // Visible is checked first, so a hidden option that still stores true gives false.
            return temperatureOption.Visible && temperatureOption.ValueIsEqualTo(true);
        }

        /// <summary>
        /// True when the row's scope is the given table name, e.g. "PlantConfigurator.TableNames.IoModules".
        /// </summary>
        public static bool IsScopeTypeModule(this IGraph model, UserSelectionConfiguratorComposition moduleRow, string scope)
        {
            return GetModuleScopeOption(model, moduleRow).ValueIsEqualTo(scope);
        }

        #endregion

        #region CPU and IM page

        public static UserSelectionConfiguratorOptionalString GetCpuMlfbOption(this IGraph model)
        {
            // The CPU MLFB option; CpuImMemoryCardMlfbs looks up accessories for its value.
            return GetStringOnCpuImPage(model, StructureNames.CpuIm.Cpu);
        }

        public static UserSelectionConfiguratorOptionalString GetSoftwareControllerMlfbOption(this IGraph model)
        {
            return GetStringOnCpuImPage(model, StructureNames.CpuIm.SoftwareController);
        }

        public static UserSelectionConfiguratorOptionalString GetControlMemoryCardMlfbOption(this IGraph model)
        {
            // The control memory card option that CpuImMemoryCardMlfbs shows, hides and fills.
            return GetStringOnCpuImPage(model, StructureNames.CpuIm.MemoryCard);
        }

        public static UserSelectionConfiguratorOptionalString GetIpcDesignTypeOption(this IGraph model)
        {
            return GetStringOnCpuImPage(model, StructureNames.CpuIm.IpcDesignType);
        }

        public static UserSelectionConfiguratorOptionalString GetIpcOption(this IGraph model)
        {
            return GetStringOnCpuImPage(model, StructureNames.CpuIm.Ipc);
        }

        public static UserSelectionConfiguratorOptionalString GetPcSystemDisplayPlacementOption(this IGraph model)
        {
            return GetStringOnCpuImPage(model, StructureNames.CpuIm.Placement);
        }

        public static UserSelectionConfiguratorOptionalString GetPcSystemDisplayPanelTypeOption(this IGraph model)
        {
            return GetStringOnCpuImPage(model, StructureNames.CpuIm.PanelType);
        }

        public static UserSelectionConfiguratorOptionalString GetPcSystemDisplayConnectionOption(this IGraph model)
        {
            return GetStringOnCpuImPage(model, StructureNames.CpuIm.Connection);
        }

        public static UserSelectionConfiguratorOptionalString GetPcSystemDisplayPanelOption(this IGraph model)
        {
            return GetStringOnCpuImPage(model, StructureNames.CpuIm.Panel);
        }

        private static UserSelectionConfiguratorOptionalString GetStringOnCpuImPage(IGraph model, string optionName)
        {
            // Shared lookup for the string options of the CPU and IM page; only the option name
            // varies between the getters above.
            return UserSelectionStructureHelper.GetStringOnPage(model, StructureNames.CpuIm.Name, optionName);
        }

        /// <summary>
        /// All PC design types, the full list a fail-safe restriction is taken back to.
        /// </summary>
        public static IEnumerable<string> GetAllIpcDesignTypes()
        {
            // Returns the constant list itself, independent of any model.
            return ConstantLists.System.AvailableIpcDesignTypes;
        }

        public static bool AreAllImsEqual(this IGraph model)
        {
            // True only when the equal-IMs flag compares equal to true. GetUnitImPairsInside then
            // pairs every inside unit with the first IM.
            return UserSelectionStructureHelper.GetBoolOnPage(model, StructureNames.CpuIm.Name, StructureNames.CpuIm.EqualIms).ValueIsEqualTo(true);
        }

        public static bool AreAllOutsideImsEqual(this IGraph model)
        {
            // The outside counterpart, read from its own flag on the same CPU and IM page.
            return UserSelectionStructureHelper.GetBoolOnPage(model, StructureNames.CpuIm.Name, StructureNames.CpuIm.EqualOutsideIms).ValueIsEqualTo(true);
        }

        public static UserSelectionConfiguratorList GetImsList(this IGraph model)
        {
            // Inside and outside IMs are separate lists on the CPU and IM page, not children of
            // the units they serve.
            return UserSelectionStructureHelper.GetListOnPage(model, StructureNames.CpuIm.Name, StructureNames.CpuIm.Ims);
        }

        public static UserSelectionConfiguratorList GetOutsideImsList(this IGraph model)
        {
            return UserSelectionStructureHelper.GetListOnPage(model, StructureNames.CpuIm.Name, StructureNames.CpuIm.OutsideIms);
        }

        public static UserSelectionConfiguratorOptionalString GetImMlfbOption(this IGraph model, UserSelectionConfiguratorComposition im)
        {
            // The IM's MLFB option, which CpuImUnitNames also labels with a UnitName property.
            return UserSelectionStructureHelper.GetChildString(model, im, StructureNames.Im.ImMlfb);
        }

        public static UserSelectionConfiguratorOptionalString GetPeripheryMemoryCardMlfbOption(this IGraph model, UserSelectionConfiguratorComposition im)
        {
            // The memory card option of one IM, filled by CpuImPeripheryMemoryCardMlfbs.
            return UserSelectionStructureHelper.GetChildString(model, im, StructureNames.Im.PeripheryMemoryCard);
        }

        /// <summary>
        /// Each inside unit with its interface module; with equal IMs every unit shares the first.
        /// </summary>
        public static IEnumerable<UnitImPair> GetUnitImPairsInside(this IGraph model)
        {
            // Inside units from the inside decentral page, combined with the inside IM list and
            // the inside equal flag.
            return GetUnitImPairs(model, StructureNames.DecentralModules.NameInside, GetImsList(model), AreAllImsEqual(model));
        }

        public static IEnumerable<UnitImPair> GetUnitImPairsOutside(this IGraph model)
        {
            // The outside counterpart: outside units, the outside IM list and the outside equal
            // flag.
            return GetUnitImPairs(model, StructureNames.DecentralModules.NameOutside, GetOutsideImsList(model), AreAllOutsideImsEqual(model));
        }

        /// <summary>
        /// Units and IMs are paired by their position in the lists; a unit without an IM yet gets
        /// no pair.
        /// </summary>
        private static IEnumerable<UnitImPair> GetUnitImPairs(IGraph model, string pageName, UserSelectionConfiguratorList imList, bool allImsEqual)
        {
            // Both lists are ordered and taken once with ToList, so the pairing below works on a
            // fixed order.
            var units = GetAllUnits(model, pageName).ToList();
            var ims = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, imList).ToList();
            if (allImsEqual)
            {
                // With equal IMs only the first IM counts; e.g. 3 units and 2 IMs give 3 pairs all
                // holding the first IM. No IM at all gives an empty list rather than pairs with
                // null.
                var sharedIm = ims.FirstOrDefault();
                return null == sharedIm
                    ? new List<UnitImPair>()
                    : units.Select(unit => new UnitImPair(unit, sharedIm)).ToList();
            }

            // Zip stops at the shorter list. E.g. 3 units and 2 IMs give pairs for units 1 and 2
            // only, and 2 units with 3 IMs leave the third IM unpaired.
            return units.Zip(ims, (unit, im) => new UnitImPair(unit, im)).ToList();
        }

        /// <summary>
        /// A runtime or energy suite option (see AddRuntimeOptionOptionsToParent) of the CPU page
        /// or of an IM.
        /// </summary>
        public static UserSelectionConfiguratorBusinessObject GetRuntimeOptionOptionOfParent(this IGraph model, UserSelectionConfiguratorBusinessObject parent, string optionName)
        {
            // A plain child lookup by name with no cast, so the caller gets the base business
            // object and casts it to the option type it needs.
            return UserSelectionConfiguratorHelper.GetChild(model, parent, optionName);
        }

        #endregion

        #region Network and power supply pages

        public static UserSelectionConfiguratorOptionalBool GetCreateLogicalNetworkOption(this IGraph model)
        {
            // Network page options, each read by page and option name; BaseIpAddress is a string
            // option and BaseProfibusAddress an int option.
            return UserSelectionStructureHelper.GetBoolOnPage(model, StructureNames.Network.Name, StructureNames.Network.CreateLogicalNetwork);
        }

        public static UserSelectionConfiguratorOptionalString GetBaseIpAddressOption(this IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, StructureNames.Network.Name, StructureNames.Network.BaseIpAddress);
        }

        public static UserSelectionConfiguratorOptionalInt GetBaseProfibusAddressOption(this IGraph model)
        {
            return UserSelectionStructureHelper.GetIntOnPage(model, StructureNames.Network.Name, StructureNames.Network.BaseProfibusAddress);
        }

        public static bool ShouldCreatePowerSupply(this IGraph model)
        {
            // True only when the auto-create flag of the power supply page compares equal to true.
            return UserSelectionStructureHelper.GetBoolOnPage(model, StructureNames.PowerSupply.Name, StructureNames.PowerSupply.AutoCreate).ValueIsEqualTo(true);
        }

        public static UserSelectionConfiguratorOptionalBool GetPowerSupplyRedundancyOption(this IGraph model)
        {
            return UserSelectionStructureHelper.GetBoolOnPage(model, StructureNames.PowerSupply.Name, StructureNames.PowerSupply.Redundancy);
        }

        public static UserSelectionConfiguratorOptionalString GetPowerSupplyInputVoltage(this IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, StructureNames.PowerSupply.Name, StructureNames.PowerSupply.InputVoltage);
        }

        public static UserSelectionConfiguratorOptionalString GetConcurrencyFactorOption(this IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, StructureNames.PowerSupply.Name, StructureNames.PowerSupply.ConcurrencyFactor);
        }

        public static UserSelectionConfiguratorOptionalString GetProductLineOption(this IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, StructureNames.PowerSupply.Name, StructureNames.PowerSupply.ProductLine);
        }

        /// <summary>
        /// The product line option, whose values are the power supply product lines on offer.
        /// </summary>
        public static UserSelectionConfiguratorOptionalString GetProductLinesForPowerSupply(this IGraph model)
        {
            // Returns the very same option as GetProductLineOption.
            return GetProductLineOption(model);
        }

        #endregion

        #region AS-Interface page

        public static UserSelectionConfiguratorList GetAsiUnitsList(this IGraph model)
        {
            // The AS-Interface page keeps its own unit list, apart from the unit lists of the
            // decentral pages.
            return UserSelectionStructureHelper.GetListOnPage(model, StructureNames.AsInterface.Name, StructureNames.AsInterface.AsiUnits);
        }

        public static IEnumerable<UserSelectionConfiguratorListElement> GetAllAsiUnits(this IGraph model)
        {
            // The ordered elements of that list, as GetAllUnits gives for decentral units.
            return UserSelectionConfiguratorListHelper.GetOrderedChildren(model, GetAsiUnitsList(model));
        }

        public static UserSelectionConfiguratorOptionalString GetAsiUnitNameOption(this IGraph model, UserSelectionConfiguratorComposition asiUnit)
        {
            return UserSelectionStructureHelper.GetChildString(model, asiUnit, StructureNames.AsInterface.AsiUnitName);
        }

        public static UserSelectionConfiguratorOptionalString GetAsiCompositionToConnectToOption(this IGraph model, UserSelectionConfiguratorComposition asiUnit)
        {
            return UserSelectionStructureHelper.GetChildString(model, asiUnit, StructureNames.AsInterface.AsiCompositionToConnectTo);
        }

        #endregion

        #region Panels

        /// <summary>
        /// The panel device types that fit the placement and panel type chosen on the central page
        /// or a unit: the second generation mobile panels for a mobile placement, comfort or second
        /// generation basic panels for a stationary one, none otherwise.
        /// </summary>
        public static IEnumerable<string> GetSelectedPanelDeviceTypes(this IGraph model, UserSelectionConfiguratorComposition panelParent)
        {
            // An iterator: placement and panel type are read only when the result is enumerated,
            // so a result enumerated later reflects the options at that time.
            var placementOption = PanelStructureHelper.GetPanelPlacementOption(model, panelParent);
            if (placementOption.ValueIsEqualTo(Constants.Panels.Mobile))
            {
                yield return DeviceTypes.Panel.MobilePanel2nd;
                // A mobile placement ends here, so the panel type is never read.
                yield break;
            }

            // Any placement other than mobile and stationary yields nothing.
            if (!placementOption.ValueIsEqualTo(Constants.Panels.Stationary))
            {
                yield break;
            }

            var panelTypeOption = PanelStructureHelper.GetPanelTypeOption(model, panelParent);
            // A stationary placement with a panel type other than comfort or basic also yields an
            // empty sequence.
            if (panelTypeOption.ValueIsEqualTo(Constants.Panels.ComfortPanel))
            {
                yield return DeviceTypes.Panel.ComfortPanel;
            }
            else if (panelTypeOption.ValueIsEqualTo(Constants.Panels.BasicPanel))
            {
                yield return DeviceTypes.Panel.BasicPanel2nd;
            }
        }

        #endregion
    }
}
