/*
 * Recomputes the import result from the accessory choices. CreateAllDevices restores the working
 * solution graph from a saved clone and walks the sections that ConnectionFactory lists. For each
 * ticked section it gathers the selections into a map per device type on the shared
 * ServiceWrapper, and AccessoryCreator then adds the accessories. CreateResult runs this directly,
 * and OnDoWork runs it on a BackgroundWorker. OnRunWorkerCompleted turns a cancelled run into a
 * failed result before raising Completed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;
using Cyravex.Talnedor.Program.TiaPortalOpenness.Core.TriggeredActions;
using BaseUnitsNames = Cyravex.Talnedor.Program.TiaPortalOpenness.Core.StructureNames.ImportConfigurator.AccessoryPage.Et200SpAccessory;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Core
{
    /// <summary>
    /// Puts the accessories chosen on the accessory page into the imported graph and gives the
    /// import mode chosen on the conflict page. Every run starts again from the graph as imported.
    /// </summary>
    internal class ResultCalculator : ResultCalculatorBase
    {
        /// <summary>
        /// The article group of the accessory each kind of option chooses, by the end of its name.
        /// </summary>
        private static readonly IDictionary<string, string> AccessoryTypes = new Dictionary<string, string>
        {
            { "MemoryCardMlfbOption", "MemoryCard" },
            { "FrontPlugOption", "FrontConnector" },
            { "TerminalModuleOption", "Terminalmodule" },
            { "BusAdapterOption", "BusAdapter" },
            { "PowerSupplyOption", "PowerSupply" }
        };

        /// <summary>
        /// Shared with the rest of the module; its graphs and selection map are the state this
        /// class reads and rewrites.
        /// </summary>
        private readonly ServiceWrapper _serviceWrapper;

        public ResultCalculator(ServiceWrapper serviceWrapper, IGraph model)
            : base(serviceWrapper)
        {
            _serviceWrapper = serviceWrapper;
            ActualModel = model;
        }

        public override event EventHandler<ResultCalculatedEventArgsBase> Completed;

        /// <summary>
        /// Adds the five list choices and the temperature flag under keys that carry the
        /// composition name; an unset or null visibility flag counts as off and adds nothing.
        /// </summary>
        private void AddBaseUnitSelections(IDictionary<Key, string> selections)
        {
            if (!StructureHelper.GetBaseUnitOption(ActualModel).GetValueOrDefault())
                return;

            var baseUnits = StructureHelper.GetBaseUnitsComposition(ActualModel);
            var names = new[]
            {
                BaseUnitsNames.BaseUnitsOption.LoadGroupOption, BaseUnitsNames.BaseUnitsOption.DiConnectionOption, BaseUnitsNames.BaseUnitsOption.DqConnectionOption,
                BaseUnitsNames.BaseUnitsOption.AiConnectionOption, BaseUnitsNames.BaseUnitsOption.AqConnectionOption
            };
            // Unset list choices are left out, so zero to five of them are added.
            foreach (var option in names.Select(name => UserSelectionStructureHelper.GetChildString(ActualModel, baseUnits, name)).Where(option => option.HasValue))
                selections.Add(new Key(option.Name, BaseUnitsNames.BaseUnitsOptions), option.Value);
            var temperatureCompensation = UserSelectionStructureHelper.GetChildBool(ActualModel, baseUnits, BaseUnitsNames.BaseUnitsOption.TemperatureCompensation);
            // Always added once the option is on: null becomes "False", otherwise bool.ToString
            // gives "True" or "False".
            selections.Add(new Key(temperatureCompensation.Name, BaseUnitsNames.BaseUnitsOptions), temperatureCompensation.GetValueOrDefault().ToString());
        }

        protected override void CreateAllDevices(BackgroundWorker worker)
        {
            // The first run keeps a clone of the graph as imported. Each later run replaces the
            // working graph with a fresh clone of that backup, so accessories from earlier runs
            // never pile up and the backup stays untouched.
            if (_serviceWrapper.BackUpGraph == null)
                _serviceWrapper.BackUpGraph = SolutionGraphHelper.CloneGraph(_serviceWrapper.LocalSolutionGraph);
            else
                _serviceWrapper.LocalSolutionGraph = SolutionGraphHelper.CloneGraph(_serviceWrapper.BackUpGraph);

            // Emptied first so a section switched off since the last run leaves no selections
            // behind.
            _serviceWrapper.SelectedDeviceTypeAccessoires.Clear();
            foreach (var section in new ConnectionFactory(_serviceWrapper).GetConnections())
            {
                if (!StructureHelper.GetOptionalBool(ActualModel, section.SectionName).GetValueOrDefault())
                    continue;

                var selections = new Dictionary<Key, string>();
                // OfType drops yes/no options, such as the base-units flag of "ET200_SP", and only
                // shown options with a value pass.
                foreach (var option in section.Accessories.Select(accessory => accessory.Inspector.GetOption(ActualModel, accessory.AccessoryOptionName))
                                                          .OfType<UserSelectionConfiguratorOptionalString>().Where(option => option.Visible && option.HasValue))
                {
                    // The option name must end with a key of AccessoryTypes, otherwise First
                    // throws and CreateResult reports a calculation error; for example, a name
                    // ending in "FrontPlugOption" gives the key "FrontConnector".
                    var type = AccessoryTypes.First(pair => option.Name.EndsWith(pair.Key)).Value;
                    selections.Add(new Key(type), AccessoryCreationHelper.GetRealValue(option, _serviceWrapper.LocalSolutionGraph));
                }

                if (section.DeviceType == "ET200_SP")
                    AddBaseUnitSelections(selections);
                _serviceWrapper.SelectedDeviceTypeAccessoires[section.DeviceType] = selections;
            }

            // Checked only after all selections are stored; CreateResult passes null, so a direct
            // call is never cancelled.
            if (worker != null && worker.CancellationPending)
                return;

            // AccessoryCreator is given only the wrapper, so the selection map must be complete
            // before this call.
            new AccessoryCreator(_serviceWrapper).AddAccessoriesToLocalSolutionGraph();
            ResultSolutionGraph = _serviceWrapper.LocalSolutionGraph;
        }

        protected override ConfiguratorResultBase CreateFailedResult(IEnumerable<string> errorMessages)
        {
            return new ConfiguratorResultBase
            {
                SubGraphRoots = Enumerable.Empty<Identifiable>(),
                Successful = false,
                ErrorMessages = errorMessages.ToList(),
                PreviewDevices = Enumerable.Empty<PreviewDevice>()
            };
        }

        /// <summary>
        /// The calculation done on the calling thread, as the background worker does it.
        /// </summary>
        public ConfiguratorResultBase CreateResult()
        {
            // Every exception is logged and turned into a failed result with one calculation
            // error, so neither callers nor the worker see it thrown.
            try
            {
                CreateAllDevices(null);
                return CreateSuccessfulResult();
            }
            catch (Exception exception)
            {
                _serviceWrapper.Logger.Error(exception, this);
                return CreateFailedResult(new[] { Constants.Import.ErrorMessages.CalculationError });
            }
        }

        protected override ConfiguratorResultBase CreateSuccessfulResult()
        {
            // Value is the import mode chosen on the conflict page; the preview devices are listed
            // once here.
            return new ImportConfiguratorResult(StructureHelper.GetConflictRepairOption(ActualModel).Value)
            {
                SubGraphRoots = Enumerable.Empty<Identifiable>(),
                Successful = true,
                ErrorMessages = Enumerable.Empty<string>(),
                ResultGraph = ResultSolutionGraph,
                PreviewDevices = CreatePreviewDevices().ToList()
            };
        }

        protected override void OnDoWork(object sender, DoWorkEventArgs e)
        {
            var worker = (BackgroundWorker)sender;
            // Removing the handler means a later run of the same worker does not call it again; a
            // pending cancellation is copied into Cancelled below.
            worker.DoWork -= OnDoWork;
            e.Result = CreateResult();
            e.Cancel = worker.CancellationPending;
        }

        protected override void OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // RunWorkerCompletedEventArgs.Result throws when the run was cancelled, so a cancelled
            // run gets a failed result without reading it; a result of another type becomes null
            // through as.
            var result = !e.Cancelled ? e.Result as ConfiguratorResultBase : CreateFailedResult(new[] { Constants.Import.ErrorMessages.CalculationError });
            Completed?.Invoke(this, new ResultCalculatedEventArgsBase(result));
        }
    }
}
