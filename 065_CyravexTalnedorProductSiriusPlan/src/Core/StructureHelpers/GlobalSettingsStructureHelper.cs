/*
 * Gives named access to the options on the global settings page of a configurator graph; each
 * getter resolves a fixed option key on that page through the shared user-selection structure
 * helper. Six string getters go through ConvertTo, which requires the found option to be the Cat
 * subtype and throws otherwise, while the load feeder type, overload relay type and graph path
 * getters return the plain string option and two getters return bool options. The option keys are
 * also the trigger names of PagesVisibilityWorkflow, and the LoadFeederType_ and
 * OverloadRelayType_ constants are the option values that workflow compares against.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.Model;
using Cyravex.Units;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.StructureHelpers
{
    internal static class GlobalSettingsStructureHelper
    {
        #region Constants

        /// <summary>
        /// Key of the page itself; every getter here passes it as the page, and GetAllGlobalOptions
        /// loads the page by it directly.
        /// </summary>
        public const string GlobalSettingsKey = "GlobalSettings";

        public const string CategoryAndVoltageKey = "CategoryAndVoltage";

        public const string CurrentKey = "Current";

        public const string PowerKey = "Power";

        public const string ControlSupplyVoltageTypeKey = "ControlSupplyVoltageType";

        public const string ControlSupplyVoltageKey = "ControlSupplyVoltage";

        public const string ConnectorKey = "Connector";

        public const string OverloadRelayTypeKey = "OverloadRelayType";

        public const string LoadFeederTypeKey = "LoadFeederType";

        public const string PreassembledKey = "Preassembled";

        public const string ConnectionTypeKey = "ConnectionType";

        public const string GraphPathValuesKey = "GraphPathValues";

        /// <summary>
        /// These three are values of the load feeder type option, not option names;
        /// PagesVisibilityWorkflow switches on them, and any other value makes its combination
        /// predicate throw.
        /// </summary>
        public const string LoadFeederType_StarTriangleKey = "SiriusPlantConfigurator.GlobalSettingsPage.LoadFeederType_StarTriangle";

        public const string LoadFeederType_TurningSwitchKey = "SiriusPlantConfigurator.GlobalSettingsPage.LoadFeederType_TurningSwitch";

        public const string LoadFeederType_DirectKey = "SiriusPlantConfigurator.GlobalSettingsPage.LoadFeederType_Direct";

        /// <summary>
        /// Values of the overload relay type option: the electric one shows the electronic relay
        /// page, the thermic one the thermal relay page.
        /// </summary>
        public const string OverloadRelayType_ElectricKey = "SiriusPlantConfigurator.GlobalSettingsPage.OverloadRelayType_Electric";

        public const string OverloadRelayType_ThermicKey = "SiriusPlantConfigurator.GlobalSettingsPage.OverloadRelayType_Thermic";

        /// <summary>
        /// Point and Comma drive the decimal-separator normalization in
        /// GetCurrentOptionDoubleValue, where every comma becomes a point.
        /// </summary>
        private const char Point = '.';

        private const char Comma = ',';

        #endregion

        #region Methods

        /// <summary>
        /// Narrows a found option to the Cat subtype so callers can read its Cat ids; null gives
        /// ArgumentNullException, and any other runtime type gives a
        /// SiriusPlantConfiguratorException naming the actual and the expected type, so a page
        /// built with plain string options fails at the first lookup.
        /// </summary>
        private static CatUserSelectionConfiguratorOptionalString ConvertTo(UserSelectionConfiguratorOptionalString option)
        {
            if (null == option)
            {
                throw new ArgumentNullException("option");
            }

            var result = option as CatUserSelectionConfiguratorOptionalString;
            if (null == result)
            {
                throw new SiriusPlantConfiguratorException(string.Format("option has invalid type (Source:{0}; Target:{1})",
                                                                         option.GetType(),
                                                                         typeof(CatUserSelectionConfiguratorOptionalString)));
            }

            return result;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Every child of the global settings page is cast to the optional-value base type; ToList
        /// forces the cast at once, so a child of another type throws InvalidCastException here
        /// rather than during later enumeration.
        /// </summary>
        public static List<UserSelectionConfiguratorOptionalValueBase> GetAllGlobalOptions(IGraph model)
        {
            var globalPage = UserSelectionStructureHelper.GetPage(model, GlobalSettingsKey);

            return UserSelectionConfiguratorHelper.GetChildren(model, globalPage).Cast<UserSelectionConfiguratorOptionalValueBase>().ToList();
        }

        /// <summary>
        /// Returning the Cat subtype lets callers map the selected value to a Cat id with
        /// StructureHelper.GetCatValue.
        /// </summary>
        public static CatUserSelectionConfiguratorOptionalString GetCategoryAndVoltageOption(IGraph model)
        {
            return ConvertTo(UserSelectionStructureHelper.GetStringOnPage(model, GlobalSettingsKey, CategoryAndVoltageKey));
        }

        public static CatUserSelectionConfiguratorOptionalString GetConnectionTypeOption(IGraph model)
        {
            return ConvertTo(UserSelectionStructureHelper.GetStringOnPage(model, GlobalSettingsKey, ConnectionTypeKey));
        }

        public static UserSelectionConfiguratorOptionalBool GetConnectorOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetBoolOnPage(model, GlobalSettingsKey, ConnectorKey);
        }

        public static CatUserSelectionConfiguratorOptionalString GetControlSupplyVoltageOption(IGraph model)
        {
            return ConvertTo(UserSelectionStructureHelper.GetStringOnPage(model, GlobalSettingsKey, ControlSupplyVoltageKey));
        }

        public static CatUserSelectionConfiguratorOptionalString GetControlSupplyVoltageTypeOption(IGraph model)
        {
            return ConvertTo(UserSelectionStructureHelper.GetStringOnPage(model, GlobalSettingsKey, ControlSupplyVoltageTypeKey));
        }

        public static CatUserSelectionConfiguratorOptionalString GetCurrentOption(IGraph model)
        {
            return ConvertTo(UserSelectionStructureHelper.GetStringOnPage(model, GlobalSettingsKey, CurrentKey));
        }

        /// <summary>
        /// Replaces every comma in the option's value with a point before parsing, so "2,5" and
        /// "2.5" reach the parser as the same text.
        /// </summary>
        public static double GetCurrentOptionDoubleValue(UserSelectionConfiguratorOptionalString currentOption)
        {
            return GetCurrentOptionDoubleValue(currentOption.Value.Replace(Comma, Point));
        }

        /// <summary>
        /// Empty text is reported as ArgumentNullException, just like null; other text goes to the
        /// As().AsDouble() conversion unchanged, so comma normalization happens only in the
        /// overload that takes an option.
        /// </summary>
        public static double GetCurrentOptionDoubleValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException("value");
            }

            return value.As().AsDouble();
        }

        public static UserSelectionConfiguratorOptionalString GetGraphPathValuesOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, GlobalSettingsKey, GraphPathValuesKey);
        }

        /// <summary>
        /// Returned as a plain string option without the ConvertTo check; PagesVisibilityWorkflow
        /// compares its value with the LoadFeederType_ constants.
        /// </summary>
        public static UserSelectionConfiguratorOptionalString GetLoadFeederTypeOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, GlobalSettingsKey, LoadFeederTypeKey);
        }

        /// <summary>
        /// Also skips ConvertTo; its value is compared with the OverloadRelayType_ constants when
        /// the relay pages are shown or hidden.
        /// </summary>
        public static UserSelectionConfiguratorOptionalString GetOverloadRelayTypeOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, GlobalSettingsKey, OverloadRelayTypeKey);
        }

        public static CatUserSelectionConfiguratorOptionalString GetPowerOption(IGraph model)
        {
            return ConvertTo(UserSelectionStructureHelper.GetStringOnPage(model, GlobalSettingsKey, PowerKey));
        }

        /// <summary>
        /// PagesVisibilityWorkflow counts this as set only when it is visible, has a value and is
        /// true, except in the motor circuit breaker check, which reads Value alone.
        /// </summary>
        public static UserSelectionConfiguratorOptionalBool GetPreassembledOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetBoolOnPage(model, GlobalSettingsKey, PreassembledKey);
        }

        #endregion
    }
}
