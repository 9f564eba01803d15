/*
 * View model for the modules shown for the selected project item, and for which of them is
 * selected. CreateNewModuleNamesList builds ModuleItems from module names through the navigation
 * manager, drops hideable modules that are not visible for the selected business item, and picks a
 * selection. A selection set through SelectedModule is sent to the application state machine only
 * while Activate has set IsActive. Selections reported back through ModuleInProjectSelectedState
 * are mirrored without being resent, guarded by _stateChangedFromOutside. UpdateConnectionTab adds
 * or removes the general connections module, and Reset publishes an unselect message and empties
 * the list.
 */
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Windows.Prism;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.DesignPatterns;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cyravex.SelectionTool.Program.Navigation.ModuleNavigation.ViewModel
{
    /// <summary>
    /// ModuleNavigationProjectViewModel
    /// </summary>
    internal class ModuleNavigationProjectViewModel : ViewModelBase
    {
        #region Private properties

        private readonly IMessenger _messenger;
        private readonly INavigationManager _navigationManager;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        private readonly IStateMachineClientBusiness _stateMachineClientBusiness;

        private ObservableCollection<ViewModelBase> _moduleItems;
        private ViewModelBase _selectedModule;
        /// <summary>
        /// This is true except while SelectedModule sends its own selection to the state machine.
        /// During that call OnModuleInProjectSelectedState ignores any reported state instead of
        /// overwriting the selection again.
        /// </summary>
        private bool _stateChangedFromOutside = true;
        private bool _visibilityModules;

        #endregion

        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="ModuleNavigationProjectViewModel"/> class.</summary>
        public ModuleNavigationProjectViewModel(INavigationManager navigationManager)
        {
            _navigationManager = navigationManager;

            IServiceLocator serviceLocator = ServiceLocator.Current;

            _messenger = serviceLocator.GetInstance<IMessenger>();

            _stateMachineClientApplication = serviceLocator.GetInstance<IStateMachineClientApplication>();
            _stateMachineClientApplication.Subscribe<ModuleInProjectSelectedState>(OnModuleInProjectSelectedState);

            _stateMachineClientBusiness = serviceLocator.GetInstance<IStateMachineClientBusiness>();
        }

        #endregion

        #region Public properties

        public bool IsActive { get; private set; }

        public ObservableCollection<ViewModelBase> ModuleItems
        {
            get
            {
                // The collection is created lazily, so the getter never returns null, even right
                // after the setter was given null.
                return _moduleItems ?? (_moduleItems = new ObservableCollection<ViewModelBase>());
            }
            set
            {
                _moduleItems = value;
                RaisePropertyChanged(() => ModuleItems);
            }
        }

        public ViewModelBase SelectedModule
        {
            get { return _selectedModule; }
            set
            {
                _selectedModule = value;

                // A null selection, or any selection while inactive, only updates the field and
                // notifies; nothing is sent. A non-null selection must be a ModuleViewModelBase
                // for the cast.
                if (_selectedModule != null && IsActive)
                {
                    _stateChangedFromOutside = false;
                    _stateMachineClientApplication.Process(new ProjectModuleSelectedTechMessage(this, ((ModuleViewModelBase)_selectedModule).ModuleNameId));
                    _stateChangedFromOutside = true;
                }
                RaisePropertyChanged(() => SelectedModule);
            }
        }

        public bool VisibilityModules
        {
            get { return _visibilityModules; }
            set
            {
                _visibilityModules = value;
                RaisePropertyChanged(() => VisibilityModules);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Activities this instance is active.
        /// </summary>
        public virtual void Activate()
        {
            IsActive = true;
        }

        public void CreateNewModuleNamesList(IEnumerable<string> moduleNames, Identifiable selectedBusinessItem, bool onlyGuiRefresh = false, string moduleToSelect = null)
        {
            VisibilityModules = true;

            ViewModelBase oldModule = SelectedModule;

            // Creates one view model per name, in the given order, each resolved by the navigation
            // manager.
            List<ViewModelBase> tempModuleItems = moduleNames
                .Select(moduleName => _navigationManager.GetViewModelForModule(moduleName)).ToList();

            //Remove all modules that want to be hidden
            tempModuleItems.RemoveAll(
                module =>
                    module is IHideableModule &&
                    !((IHideableModule)module).IsModuleVisible(selectedBusinessItem));

            ModuleItems.Clear();
            // Setting null raises a change notification. The next read of ModuleItems then creates
            // a fresh empty collection through the lazy getter.
            ModuleItems = null;

            // This path assigns the backing fields directly, so no
            // ProjectModuleSelectedTechMessage is processed. Without moduleToSelect it selects the
            // first remaining module, or null when all were hidden.
            if (onlyGuiRefresh)
            {
                _moduleItems = new ObservableCollection<ViewModelBase>(tempModuleItems);
                _selectedModule = moduleToSelect == null ? tempModuleItems.FirstOrDefault() : _navigationManager.GetViewModelForModule(moduleToSelect);
                RaisePropertyChanged(() => ModuleItems);
                RaisePropertyChanged(() => SelectedModule);
            }
            else
            {
                // Going through the setters here sends the new selection to the state machine when
                // the instance is active.
                ModuleItems = new ObservableCollection<ViewModelBase>(tempModuleItems);
                SelectedModule = GetModuleToSelect(ModuleItems, oldModule, selectedBusinessItem);
            }
        }

        /// <summary>
        /// Activities this instance is deactive.
        /// </summary>
        public virtual void Deactivate()
        {
            IsActive = false;
        }

        /// <summary>
        /// For a device whose type id is in DeviceTypes.Sirius.All, "SiriusConfigurator" is chosen
        /// if it is listed, otherwise the first module. For any other item, with oldModule A and a
        /// new list [B, A], A stays selected; with [B, C], B is chosen; an empty list yields null.
        /// </summary>
        private static ViewModelBase GetModuleToSelect(ICollection<ViewModelBase> moduleItems, ViewModelBase oldModule, Identifiable selectedBusinessItem)
        {
            Device selectedDevice = selectedBusinessItem as Device;
            if (null != selectedDevice &&
                DeviceTypes.Sirius.All.Contains(selectedDevice.DeviceTypeId))
            {
                return
                    moduleItems.OfType<ModuleViewModelBase>()
                        .FirstOrDefault(item => item.ModuleNameId == "SiriusConfigurator")
                    ?? moduleItems.FirstOrDefault();
            }
            return moduleItems.FirstOrDefault(item => item == oldModule) ?? moduleItems.FirstOrDefault();
        }

        /// <summary>
        /// Modules the available.
        /// </summary>
        /// <param name="moduleNames">The module names.</param>
        /// <returns></returns>
        public bool ModulesAvailable(IEnumerable<string> moduleNames)
        {
            // Names are compared in order. The same modules in another order, or a list where
            // CreateNewModuleNamesList hid one of the names, count as not available.
            return ModuleItems.Select(module => _navigationManager.GetModuleName(module)).SequenceEqual(moduleNames);
        }

        /// <summary>
        /// The module named in the state is written to the backing field, so nothing is sent back
        /// to the state machine. It is not checked against ModuleItems.
        /// </summary>
        private void OnModuleInProjectSelectedState(ModuleInProjectSelectedState state)
        {
            if (_stateChangedFromOutside)
            {
                string appModule = state.AppModule;

                ViewModelBase newSelectedModule = _navigationManager.GetViewModelForModule(appModule);

                _selectedModule = newSelectedModule;
                RaisePropertyChanged(() => SelectedModule);
            }
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public override void Reset()
        {
            // The unselect message is published through the messenger before the list is cleared,
            // while the selected module id is still known.
            if (SelectedModule != null)
            {
                _messenger.Publish(new AppModuleUnselectedTechMessage(this, ((ModuleViewModelBase)SelectedModule).ModuleNameId));
            }

            ModuleItems.Clear();
            // Null passes through the setter without a state machine call because of its null
            // check.
            SelectedModule = null;
            VisibilityModules = false;
            RaisePropertyChanged(() => ModuleItems);
        }

        /// <summary>
        /// Update module connection
        /// </summary>
        public void UpdateConnectionTab()
        {
            ISolutionGraph solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();
            Device selectedDevice = _stateMachineClientBusiness.GetSelectedDevice();

            // Any direct incoming or outgoing connection of the selected device counts; the
            // direction does not matter.
            if (solutionGraph.GetDirectIncomingConnections(selectedDevice).Any() ||
                solutionGraph.GetDirectOutgoingConnections(selectedDevice).Any())
            {
                //Exists connections to the device and the general connections tab is not available
                if (ModuleItems.Cast<ModuleViewModelBase>().Any(config => config.ModuleNameId == "GeneralConnections"))
                {
                    return;
                }

                // The module must resolve to a ModuleViewModelBase, otherwise a
                // NavigationManagerException is thrown.
                ModuleViewModelBase newConnectionModule = _navigationManager.GetViewModelForModule("GeneralConnections") as ModuleViewModelBase;
                if (newConnectionModule == null)
                {
                    throw new NavigationManagerException("No general connection module found.");
                }

                ModuleItems.Add(newConnectionModule);
            }
            else
            {
                //No connections to the device 
                foreach (
                    var connectionsView in
                        ModuleItems.Cast<ModuleViewModelBase>()
                            .Where(config => config.ModuleNameId == "GeneralConnections")
                            .ToList())
                {
                    // Matches are copied into a list first, because removing from ModuleItems
                    // while enumerating it would throw. Every matching entry is removed.
                    ModuleItems.Remove(connectionsView);
                }
            }
        }

        #endregion
    }
}
