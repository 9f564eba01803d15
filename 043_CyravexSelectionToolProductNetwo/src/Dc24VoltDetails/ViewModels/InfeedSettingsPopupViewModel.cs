using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Base.Windows.Prism;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Collections;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.Controls;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.Specific;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.ViewModels
{
    /// <summary>
    /// The 24 V details of one device: a column per plugged module with its 1L and 2L currents,
    /// where the user chooses the modules with their own 2L infeed and enters load currents. The
    /// entries stay in the popup until they are applied to the modules in one command.
    /// </summary>
    internal class InfeedSettingsPopupViewModel : BasePopupViewModel
    {
        private readonly List<ModuleColumn> _modules;

        public InfeedSettingsPopupViewModel(ConfiguratorCore configuratorCore, Device device)
            : base("InfeedSettingsPopup.Name")
        {
            ConfiguratorCore = configuratorCore;
            Device = device;

            var graph = configuratorCore.SolutionGraph;
            _modules = graph.GetModulesPluggedInRacks(device)
                .Select(module => new ModuleColumn(configuratorCore.Logger, configuratorCore.ProductService, configuratorCore.Dc24VoltCalculationService,
                    configuratorCore.LocaleAppComponent, graph, device, module))
                .ToList();
            UpdateSums1L();

            Layout = DetailsLayout.For(graph, device, _modules);
            DetailsProvider = new DetailsProvider(Layout);
            Circuits = Layout.GetCircuits().ToList();

            ApplyChangesCommand = new DelegateCommand(OnApplyChangesCommandExecute, OnApplyChangesCommandCanExecute);

            // The base constructor registers before the module columns exist, so the events are
            // registered again now.
            RegistEvents();
        }

        /// <summary>
        /// Every module column, the plugged sub modules right after their parent.
        /// </summary>
        private IEnumerable<ModuleColumn> AllModules => _modules.SelectMany(m => m.Yield().Concat(m.SubModules)).OfType<ModuleColumn>();

        public DelegateCommand ApplyChangesCommand { get; }

        public IEnumerable<ICircuit> Circuits { get; }

        private ConfiguratorCore ConfiguratorCore { get; }

        public DetailsProvider DetailsProvider { get; }

        public Device Device { get; }

        public string DeviceName => Device.Name;

        private DetailsLayout Layout { get; }

        public IEnumerable<IModuleColumn> Modules => _modules;

        /// <summary>
        /// The changed properties of each module, as a list of updates (a null value removes the
        /// property).
        /// </summary>
        internal IEnumerable<UpdateBusinessObjectPorperty> GetChangedProperties()
        {
            return AllModules.SelectMany(module => module.GetChangedProperties(module.Module)
                .Select(property => new UpdateBusinessObjectPorperty(module.Module, property.Key, property.Value)))
                .ToList();
        }

        private bool OnApplyChangesCommandCanExecute()
        {
            return GetChangedProperties().Any();
        }

        /// <summary>
        /// Writes the entries to the modules in one undoable command and closes the popup.
        /// </summary>
        private void OnApplyChangesCommandExecute()
        {
            var changedProperties = GetChangedProperties().ToList();
            if (changedProperties.Any())
            {
                new UpdatePropertiesBusinessObjectsCommand
                {
                    UpdateBusinessObjectsPorperties = changedProperties.Where(property => null != property.PropertyValue).ToList(),
                    PropertiesToRemove = changedProperties.Where(property => null == property.PropertyValue).ToList()
                }.Execute(null);
            }

            ClosePopupCommand.Execute(null);
        }

        private void OnCurrentChanged()
        {
            DetailsProvider.RaiseCellDataChanged();
            ApplyChangesCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A changed infeed starts or ends a 2L segment, so the networks are read again.
        /// </summary>
        private void OnInfeedChanged()
        {
            DetailsProvider.RaiseNetworksChanged();
            DetailsProvider.RaiseCellDataChanged();
            ApplyChangesCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Follows the entries of every module column.
        /// </summary>
        public override void RegistEvents()
        {
            if (null == _modules)
            {
                return;
            }

            foreach (var module in AllModules)
            {
                module.InfeedSelection.ValueChanged += OnInfeedChanged;
                module.LoadCurrent.ValueChanged += OnCurrentChanged;
                module.ModifiedLoadCurrentSum.ValueChanged += OnCurrentChanged;
            }
        }

        public override void UnregistEvents()
        {
            if (null == _modules)
            {
                return;
            }

            foreach (var module in AllModules)
            {
                module.InfeedSelection.ValueChanged -= OnInfeedChanged;
                module.LoadCurrent.ValueChanged -= OnCurrentChanged;
                module.ModifiedLoadCurrentSum.ValueChanged -= OnCurrentChanged;
            }
        }

        /// <summary>
        /// A module that supplies 1L shows the sum of the 1L currents its 1L interface carries.
        /// </summary>
        private void UpdateSums1L()
        {
            var graph = ConfiguratorCore.SolutionGraph;
            foreach (var module in AllModules)
            {
                var networkInterface1L = NetworkHelper.GetNetworkInterfaces(graph, (Article)module.Module)
                    .FirstOrDefault(ni => ni.NetworkType == "Dc24Volt" && ni.GetProperty("Dc24VoltInterfaceType") as string == "Dc24Volt1L");
                module.ShowSum1L = null != networkInterface1L && ConfiguratorCore.Dc24VoltCalculationService.IsSupplyFor1L(graph, module.Module);
                module.Sum1L = module.ShowSum1L ? ConfiguratorCore.Dc24VoltCalculationService.GetCurrentConsumptionMax(graph, networkInterface1L) : 0.0;
            }
        }
    }
}
