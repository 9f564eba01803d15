/*
 * Carries the inputs, services and results for migrating one source device to a target device, and
 * turns the user's migration option groups into a flat map of typed values. Assigning OptionGroups
 * runs FilterUserInput, which fills UserInputs only when the partially optimized boolean option is
 * present and true. Each helper then finds one option by id, reads its selected entry and maps
 * that entry's id to a number or a flag. Dispose releases the references by setting the properties
 * to null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Model;
using BooleanOption = Cyravex.Business.SelectionTool.Migration.Model.BooleanOption;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;

namespace Cyravex.Business.SelectionTool.Migration.ValueObjects
{
    public class Et200StoSpMigrationMetaData : IDisposable
    {
        /// <summary>
        /// Backing field for OptionGroups, so the setter can rebuild UserInputs whenever the groups
        /// are replaced.
        /// </summary>
        private IEnumerable<OptionGroup> _optionGroups;

        public CultureInfo CurrentCulture { get; set; }
        public ILogger Logger { get; set; }
        public ISolutionGraph MigratedGraph { get; set; }
        public InfoManager MigrationInfoManager { get; set; }
        public Dictionary<string, MigrationTargetInfo> MigrationMappings { get; set; }

        public IEnumerable<OptionGroup> OptionGroups
        {
            get => _optionGroups;
            set
            {
                // Stored before filtering, because FilterUserInput reads the groups through the
                // OptionGroups getter.
                _optionGroups = value;
                FilterUserInput();
            }
        }

        public IProductApplicationService ProductApplicationService { get; set; }
        public IProductService ProductService { get; set; }
        public Device SourceDevice { get; set; }
        public ISolutionGraph SourceGraph { get; set; }
        public Device TargetDevice { get; set; }
        public string TargetDeviceName { get; set; }
        public string TargetDeviceType { get; set; }
        public Project TargetProject { get; set; }
        /// <summary>
        /// Stays null until option groups with the partially optimized flag switched on are
        /// assigned. A later assignment without that flag leaves the previous map in place.
        /// </summary>
        public IDictionary<Ids, object> UserInputs { get; private set; }

        private void FilterUserInput()
        {
            // If this flag is missing or false, no map is built at all.
            var option = ModelQueryHelper.GetIdentifiable(OptionGroups, Ids.MigrationOption_PartiallyOptimized_WithPartiallyOptimized) as BooleanOption;
            if (option == null || !option.Value)
            {
                return;
            }

            // The entry for the partially optimized flag itself stores the option's value.
            UserInputs = new Dictionary<Ids, object>
                {
                    { Ids.MigrationOption_PartiallyOptimized_WithPartiallyOptimized, option.Value },
                    { Ids.MigrationOption_PartiallyOptimized_LoadGroup, GetLoadGroupMinValue(OptionGroups) },
                    { Ids.MigrationOption_PartiallyOptimized_ConnectionTypeDi, GetDigitalModuleConnectionTypeValue(OptionGroups, Ids.MigrationOption_PartiallyOptimized_ConnectionTypeDi) },
                    { Ids.MigrationOption_PartiallyOptimized_ConnectionTypeDo, GetDigitalModuleConnectionTypeValue(OptionGroups, Ids.MigrationOption_PartiallyOptimized_ConnectionTypeDo) },
                    { Ids.MigrationOption_PartiallyOptimized_ConnectionTypeAi, GetAnalogModuleConnectionTypeValue(OptionGroups, Ids.MigrationOption_PartiallyOptimized_ConnectionTypeAi) },
                    { Ids.MigrationOption_PartiallyOptimized_ConnectionTypeAo, GetAnalogModuleConnectionTypeValue(OptionGroups, Ids.MigrationOption_PartiallyOptimized_ConnectionTypeAo) },
                    { Ids.MigrationOption_PartiallyOptimized_AnalogWithTemp, GetAnalogModuleTemperatureValue(OptionGroups) },
                };
        }

        /// <summary>
        /// Reads the analog-with-temperature flag. A missing option counts as false rather than as
        /// an error.
        /// </summary>
        private static bool GetAnalogModuleTemperatureValue(IEnumerable<OptionGroup> optionGroups)
        {
            var withTemp = ModelQueryHelper.GetIdentifiable(optionGroups, Ids.MigrationOption_PartiallyOptimized_AnalogWithTemp) as BooleanOption;
            if (withTemp == null)
            {
                return false;
            }

            return withTemp.Value;
        }

        /// <summary>
        /// Turns the selected load-group entry into a minimum count from 1 to 5, so a selected
        /// LoadGroup_3 entry gives 3. Unlike the connection-type helpers, a missing option throws
        /// here, as do no selection and an unknown id.
        /// </summary>
        private static int GetLoadGroupMinValue(IEnumerable<OptionGroup> optionGroups)
        {
            var option = ModelQueryHelper.GetIdentifiable(optionGroups, Ids.MigrationOption_PartiallyOptimized_LoadGroup) as ValuesOption<ISelectionOption>;
            if (option == null)
            {
                throw new Exception("load group option could not found.");
            }

            // If several entries are marked selected, only the first one counts.
            var selectedLoadGroupOption = option.Values.FirstOrDefault(item => item.IsSelected);
            if (selectedLoadGroupOption == null)
            {
                throw new Exception("minimum value for count of load groups is not set.");
            }

            switch (selectedLoadGroupOption.Id)
            {
                case Ids.Migration_PartiallyOptimized_LoadGroup_1:
                    return 1;
                case Ids.Migration_PartiallyOptimized_LoadGroup_2:
                    return 2;
                case Ids.Migration_PartiallyOptimized_LoadGroup_3:
                    return 3;
                case Ids.Migration_PartiallyOptimized_LoadGroup_4:
                    return 4;
                case Ids.Migration_PartiallyOptimized_LoadGroup_5:
                    return 5;
                default:
                    throw new Exception(string.Format("The id '{0}' is not known in the current context.", selectedLoadGroupOption.Id));
            }
        }

        /// <summary>
        /// Maps the selected connection-type entry to 1, 2 or 3, so ConnectionType2 gives 2. A
        /// missing option yields -1, which lies outside that range, while an option with no
        /// selection or an unknown id throws.
        /// </summary>
        private static int GetDigitalModuleConnectionTypeValue(IEnumerable<OptionGroup> optionGroups, Ids connectionId)
        {
            var option = ModelQueryHelper.GetIdentifiable(optionGroups, connectionId) as ValuesOption<ISelectionOption>;
            if (option == null)
            {
                return -1;
            }

            var selectedLoadGroupOption = option.Values.FirstOrDefault(item => item.IsSelected);
            if (selectedLoadGroupOption == null)
            {
                throw new Exception(string.Format("connection type of option '{0}' is not set.", connectionId));
            }

            switch (selectedLoadGroupOption.Id)
            {
                case Ids.MigrationOption_PartiallyOptimized_ConnectionType1:
                    return 1;
                case Ids.MigrationOption_PartiallyOptimized_ConnectionType2:
                    return 2;
                case Ids.MigrationOption_PartiallyOptimized_ConnectionType3:
                    return 3;
                default:
                    throw new Exception(string.Format("The id '{0}' is not known in the current context.", selectedLoadGroupOption.Id));
            }
        }

        /// <summary>
        /// Same lookup for analog modules, but the result says whether the auxiliary variant was
        /// chosen: WithAux gives true, WithoutAux gives false, and a missing option also gives
        /// false.
        /// </summary>
        private static bool GetAnalogModuleConnectionTypeValue(IEnumerable<OptionGroup> optionGroups, Ids connectionId)
        {
            var option = ModelQueryHelper.GetIdentifiable(optionGroups, connectionId) as ValuesOption<ISelectionOption>;
            if (option == null)
            {
                return false;
            }

            var selectedLoadGroupOption = option.Values.FirstOrDefault(item => item.IsSelected);
            if (selectedLoadGroupOption == null)
            {
                throw new Exception(string.Format("connection type of option '{0}' is not set.", connectionId));
            }

            switch (selectedLoadGroupOption.Id)
            {
                case Ids.MigrationOption_PartiallyOptimized_WithAux:
                    return true;
                case Ids.MigrationOption_PartiallyOptimized_WithoutAux:
                    return false;
                default:
                    throw new Exception(string.Format("The id '{0}' is not known in the current context.", selectedLoadGroupOption.Id));
            }
        }

        #region Implementation of IDisposable

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            CurrentCulture = null;
            Logger = null;
            MigratedGraph = null;
            MigrationInfoManager = null;
            MigrationMappings = null;
            // This goes through the setter, so FilterUserInput runs once more here. UserInputs is
            // set to null further down, which discards whatever that pass leaves.
            OptionGroups = null;
            ProductService = null;
            SourceDevice = null;
            SourceGraph = null;
            TargetDevice = null;
            TargetDeviceName = null;
            TargetDeviceType = null;
            TargetProject = null;
            UserInputs = null;
            ProductApplicationService = null;
        }

        #endregion
    }
}
