/*
 * Shows the open solution as a navigation tree of solution, project and device items, and keeps
 * that tree and the business selection state in step. The tree is rebuilt from the solution graph
 * by RefreshNavigationTree, which then restores the selection from the current business state.
 * Clicks go through the selection commands into SetBusinessStates, which sends a DevicesSelected
 * or ProjectsSelected message only when the selection differs from the current state.
 * Change-tracking notifications, narrowed by NotificationFilter to projects and devices, arrive in
 * ObserverSubjectUpdated, which rebuilds the tree when items appear, vanish or change a displayed
 * property, and then picks a new selection. Dispose detaches from change tracking and the state
 * machines before clearing the tree, so no callback reaches a torn-down tree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Cyravex.Base.UiResources.C1.Behaviors;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Business.SelectionTool.States;
using Cyravex.SelectionTool.Program.Navigation.SolutionNavigation.Model;
using Cyravex.Collections;
using Cyravex.ComponentModel;
using Cyravex.Transaction;
using Cyravex.DesignPatterns;
using Cyravex.State;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Program.Navigation.SolutionNavigation.ViewModel
{
    public class SolutionNavigationProjectViewModel : ViewModelBase, IObserver
    {
        #region private fields

        /// <summary>
        /// Taken from the model once in the constructor; this instance attaches to its Manager as
        /// an observer and must detach in Dispose.
        /// </summary>
        readonly IChangeTrackingService _changeTracking;
        /// <summary>
        /// Used to decide whether a changed or selected item still exists, which separates
        /// deletions from other changes.
        /// </summary>
        readonly ISolutionGraph _solutionGraph;

        readonly SolutionNavigationModel _solutionNavigationModel;
        /// <summary>
        /// Set to true by RefreshNavigationTree when the graph has no solution, and back to false
        /// once a solution tree is built.
        /// </summary>
        bool _disableSolutionNavigation;
        bool _isNetworkConfiguratorSelected;
        bool _isOrderListSelected;
        /// <summary>
        /// Created on first access by the NavigationItemViewModels getter; after a rebuild it holds
        /// a single SolutionViewModel at the top level.
        /// </summary>
        ObservableCollection<NavigationItemViewModel> _navigationItemViewModels;

        #endregion

        #region construction

        public SolutionNavigationProjectViewModel( SolutionNavigationModel model )
        {
            _solutionNavigationModel = model;
            _solutionGraph = _solutionNavigationModel.SolutionGraph;
            _changeTracking = _solutionNavigationModel.ChangeTracking;
            // NotificationFilter decides which change-tracking notifications are passed on to
            // ObserverSubjectUpdated.
            _changeTracking.Manager.Attach( this, NotificationFilter );
            _solutionNavigationModel.StateMachineClientBusiness.Subscribe<DevicesSelectedState>( OnDevicesSelected );
            _solutionNavigationModel.StateMachineClientApplication.Subscribe<ModuleInProjectSelectedState>( OnModuleSelected );
            // All commands are created before the first tree build, because that build raises
            // CanExecuteChanged on the configurator commands.
            RefreshCommand = new DelegateCommand( OnRefreshExecute, OnRefreshCanExecute );
            ItemSelectedCommand = new DelegateCommand<NavigationItemViewModel>( OnItemSelectedCommandExecute, OnCanSelectItem );
            MultiItemSelectedCommand = new DelegateCommand<NavigationItemViewModel>( OnMultiItemSelectedCommandExecute, OnCanSelectItem );
            UnSelectAllItemsCommand = new DelegateCommand( OnUnSelectAllItemsCommandExecute );
            ShowOrderLstCommand = new DelegateCommand( OnShowOrderListCommandExecute, OnShowOrderLstCommandCanExecute );
            ShowNetworkConfiguratorCommand = new DelegateCommand( OnShowNetworkConfiguratorCommandExecute, OnShowNetworkConfiguratorCommandCanExecute );
            ShowDc24VoltConfiguratorCommand = new DelegateCommand( OnShowDc24VoltConfiguratorCommandExecute, OnShowDc24VoltConfiguratorCommandCanExecute );
            ShowMigrationWizardCommand = new DelegateCommand( OnShowMigrationWizardCommandExecute, OnShowMigrationWizardCommandECanxecute );
            DropCommand = new DelegateCommand<DropArguments>( OnDropCommandExecute, OnDropCommandCanExecute );
            SwitchViewCommand = new DelegateCommand( OnSwitchViewCommandExecute, () => true );

            // A failed first build is logged rather than thrown, so the view model is still
            // created, with whatever part of the tree was built before the failure.
            try
            {
                RefreshNavigationTree();
            }
            catch( Exception e )
            {
                _solutionNavigationModel.Logger.Error( new Exception( $"No correct initialize of the SolutionNavigation.\n{e.Message}" ), this );
            }
            // If projects are already selected in the business state, the matching project item is
            // marked selected. GetProjectViewModel compares by Id and looks only at the sequence
            // it is given, which here is the top-level items.
            ProjectsSelectedState projectSlected = _solutionNavigationModel.StateMachineClientBusiness.GetCurrentState() as ProjectsSelectedState;

            if( null != projectSlected )
            {
                ProjectViewModel projectViewModel = GetProjectViewModel( NavigationItemViewModels, projectSlected.Project );
                if( projectViewModel != null )
                    projectViewModel.IsSelected = true;
            }
        }

        #endregion

        #region public properties

        public bool DisableSolutionNavigation
        {
            get { return _disableSolutionNavigation; }

            set
            {
                _disableSolutionNavigation = value;
                RaisePropertyChanged( () => DisableSolutionNavigation );
            }
        }

        public DelegateCommand<DropArguments> DropCommand { get; private set; }

        public bool IsNetworkConfiguratorSelected
        {
            get { return _isNetworkConfiguratorSelected; }

            set
            {
                _isNetworkConfiguratorSelected = value;
                RaisePropertyChanged( () => IsNetworkConfiguratorSelected );
            }
        }

        public bool IsOrderListSelected
        {
            get { return _isOrderListSelected; }

            set
            {
                _isOrderListSelected = value;
                RaisePropertyChanged( () => IsOrderListSelected );
            }
        }

        public DelegateCommand<NavigationItemViewModel> ItemSelectedCommand { get; private set; }
        public DelegateCommand<NavigationItemViewModel> MultiItemSelectedCommand { get; private set; }

        public ObservableCollection<NavigationItemViewModel> NavigationItemViewModels
        {
            // Creating the collection on first read means the getter never returns null, even
            // before the first refresh or after Reset.
            get { return _navigationItemViewModels ?? ( _navigationItemViewModels = new ObservableCollection<NavigationItemViewModel>() ); }
        }

        public string NetworkingViewerText => _solutionNavigationModel.LocaleText.GetText( "NetworkConfigurator" );

        public DelegateCommand RefreshCommand { get; set; }

        /// <summary>
        /// Recomputed on every enumeration with a depth-first walk in which each parent comes
        /// before its children, so callers that iterate it repeatedly see the live selection.
        /// </summary>
        public IEnumerable<NavigationItemViewModel> SelectedItems => NavigationItemViewModels.SelectMany( GetSelectedItems );

        public bool ShowDc24VoltConfigurator
        {
            // Visibility comes from the editions service, so an edition that hides this module
            // hides the 24 V configurator entry.
            get { return !_solutionNavigationModel.EditionsService.IsAppModuleHidden( "SolutionNavigation.Dc24VConfigurator" ); }
        }

        public DelegateCommand ShowDc24VoltConfiguratorCommand { get; private set; }
        public DelegateCommand ShowNetworkConfiguratorCommand { get; private set; }
        public DelegateCommand ShowMigrationWizardCommand { get; private set; }
        public DelegateCommand ShowOrderLstCommand { get; private set; }
        public DelegateCommand SwitchViewCommand { get; set; }
        public DelegateCommand UnSelectAllItemsCommand { get; private set; }

        /// <summary>
        /// Each notification list holds the changed object at index 0 and its event args at index
        /// 1; lists with fewer than two entries are skipped. A change counts as visible in the tree
        /// when Name or DeviceTypeId changed, or when a collection change adds a key/value pair
        /// keyed "Failsafe". One such notification is enough to return true.
        /// </summary>
        static bool AnyDisplayedPropertiesChanged( IEnumerable<List<object>> lists )
        {
            foreach( List<object> list in lists )
            {
                if( list.Count < 2 )
                    continue;

                var notificationObject = list[1] as ObjectChangedEventArgs;
                if( notificationObject != null )
                {
                    if( notificationObject.PropertyChangedEventArgs == null )
                        continue;

                    if( notificationObject.PropertyChangedEventArgs.PropertyName == "Name" )
                        return true;

                    if( notificationObject.PropertyChangedEventArgs.PropertyName == "DeviceTypeId" )
                        return true;
                }
                else
                {
                    var notificationListObject = list[1] as NotifyCollectionChangedEventArgs;
                    if( notificationListObject != null && notificationListObject.NewItems != null )
                    {
                        if( notificationListObject.NewItems.OfType<KeyValuePair<string, object>>().Any( kvp => kvp.Key == "Failsafe" ) )
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Only the refresh command depends on change-tracking updates, so only it is re-evaluated
        /// here.
        /// </summary>
        void CanExecuteCommandChanged()
        {
            RefreshCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Detaching and unsubscribing come first so that no change notification or state reaches
        /// this instance after its tree has been reset. RaiseCommandsCanExecute uses null-conditional calls because these
        /// commands are set to null here.
        /// </summary>
        public override void Dispose()
        {
            _changeTracking.Manager.Detach( this );
            _solutionNavigationModel.StateMachineClientBusiness.Unsubscribe<DevicesSelectedState>( OnDevicesSelected );
            _solutionNavigationModel.StateMachineClientApplication.Unsubscribe<ModuleInProjectSelectedState>( OnModuleSelected );

            ShowNetworkConfiguratorCommand = null;
            ShowOrderLstCommand = null;
            RefreshCommand = null;
            Reset();
            ItemSelectedCommand = null;
            MultiItemSelectedCommand = null;
        }

        /// <summary>
        /// If the dragged item is part of the current selection, the whole selection moves with it.
        /// Otherwise only the dragged item moves, so dragging an unselected device leaves the
        /// selected ones in place. The returned selection is lazy and is read when the caller
        /// enumerates it.
        /// </summary>
        IEnumerable<NavigationItemViewModel> GetDraggedItems( DropArguments dropArguments )
        {
            var dragItem = dropArguments.Source as NavigationItemViewModel;
            if( dragItem == null )
                return Enumerable.Empty<NavigationItemViewModel>();

            if( SelectedItems.Contains( dragItem ) )
                return SelectedItems;


            return new[] { dragItem };
        }

        static ProjectViewModel GetProjectViewModel( IEnumerable<ViewModelBase> viewModels, Project project )
        {
            foreach( ViewModelBase viewModel in viewModels )
            {
                var projectViewModel = viewModel as ProjectViewModel;
                if( projectViewModel != null && projectViewModel.Project.Id == project.Id )
                    return projectViewModel;
            }
            return null;
        }

        /// <summary>
        /// The item is yielded before its descendants, so a selected parent appears ahead of any
        /// selected children.
        /// </summary>
        static IEnumerable<NavigationItemViewModel> GetSelectedItems( NavigationItemViewModel item )
        {
            if( item.IsSelected )
                yield return item;

            foreach( NavigationItemViewModel child in item.Children.SelectMany( GetSelectedItems ) )
                yield return child;
        }

        /// <summary>
        /// Devices rank above projects, and projects rank above the solution and anything else.
        /// SelectItemWithHighestPriority uses this ranking to choose one item from a batch of new
        /// items.
        /// </summary>
        static int GetSelectionPriority( Identifiable item )
        {
            if( item is Solution )
                return 0;
            if( item is Device )
                return 3;
            if( item is Project )
                return 2;
            return 0;
        }

        static bool IsNavigationItem( Identifiable item )
        {
            return item is Device || item is Project;
        }

        /// <summary>
        /// Keeps only the notifications whose first element, the changed object, is a Project or a
        /// Device. When none remain, or the subject is not a sequence of sequences, it returns
        /// null.
        /// </summary>
        public IEnumerable<IEnumerable<object>> NotificationFilter( object subject, object args )
        {
            var subjects = subject as IEnumerable<IEnumerable<object>>;

            if( subjects != null )
            {
                var notifications = new List<IEnumerable<object>>();
                foreach( IEnumerable<object> enumerable in subjects )
                {
                    List<object> notification = enumerable.ToList();
                    object changedObject = notification.First();
                    if( changedObject is Project || changedObject is Device )
                        notifications.Add( notification );
                }

                if( 0 < notifications.Count )
                    return new List<IEnumerable<object>>( notifications );
            }

            return null;
        }

        public void ObserverSubjectUpdated( object sender, object arg )
        {
            var changeTrackingNotifications = sender as IEnumerable<IEnumerable<object>>;

            if( changeTrackingNotifications != null )
            {
                // Each notification is materialised once, because it is indexed several times
                // below.
                List<List<object>> notifications = changeTrackingNotifications.Select( notification => notification.ToList() ).ToList();

                // Distinct collapses several notifications about the same object, so each changed
                // project or device is counted once.
                List<Identifiable> changedDevicesOrProjects =
                    notifications.Select( list => list[0] )
                                 .Distinct()
                                 .OfType<Identifiable>()
                                 .Where( IsNavigationItem )
                                 .ToList();

                List<Identifiable> allCurrent = NavigationItemViewModels.SelectMany( item => item.GetAsFlatList() )
                                                                        .Select( item => item.Item )
                                                                        .ToList();

                // New means the item changed but is not yet in the tree. Deleted means it is in
                // the tree but no longer in the solution graph.
                List<Identifiable> newItems = changedDevicesOrProjects.Where( item => !allCurrent.Contains( item ) ).ToList();
                List<Identifiable> deletedItems = changedDevicesOrProjects.Where( item => !_solutionGraph.ExistsIdentifiable( item ) && allCurrent.Contains( item ) ).ToList();

                List<Identifiable> parentsToSelect = new List<Identifiable>();
                // The parents of the first selected item are captured before the rebuild, because
                // RefreshNavigationTree resets every tree item and the old selection can no longer
                // be walked afterwards.
                if( deletedItems.Any() && SelectedItems.Any() )
                {
                    NavigationItemViewModel selectedItem = SelectedItems.First();

                    parentsToSelect = NavigationItemViewModels.SelectMany( item => item.GetParents( selectedItem.Item ) )
                                                              .Select( item => item.Item )
                                                              .ToList();
                }

                // A change that adds nothing, removes nothing and touches no displayed property,
                // such as a change to another device property, leaves the tree as it is.
                if( newItems.Any() || deletedItems.Any() || AnyDisplayedPropertiesChanged( notifications ) )
                {
                    RefreshNavigationTree();
                }

                // New items win over deleted ones. If a device is added and another is removed in
                // the same batch, the new device is selected instead of the removed one's parent.
                if( newItems.Any() )
                {
                    SelectItemWithHighestPriority( newItems );
                }
                else if( deletedItems.Any() && parentsToSelect.Any() )
                {
                    SelectItemWithHighestPriority( parentsToSelect );
                }
            }

            // Runs even when the sender is not a notification list, so the refresh command is
            // re-evaluated after every update.
            CanExecuteCommandChanged();
        }

        /// <summary>
        /// Shared by both selection commands as CanExecute. Execute calls it again, because an
        /// execute call can still arrive with a null or non-selectable item.
        /// </summary>
        static bool OnCanSelectItem( NavigationItemViewModel selectedViewModel )
        {
            return selectedViewModel != null && selectedViewModel.CanBeSelected;
        }

        void OnDevicesSelected( DevicesSelectedState state )
        {
            SelectDevices( state.Devices );
        }

        bool OnDropCommandCanExecute( DropArguments dropArguments )
        {
            return false;
        }

        /// <summary>
        /// The dragged devices are copied into a list before the move, because the selection they
        /// come from is cleared by the rebuild that follows. Drops on anything other than a
        /// project, or drags without devices, do nothing.
        /// </summary>
        void OnDropCommandExecute( DropArguments dropArguments )
        {
            var draggedDevices = GetDraggedItems( dropArguments )
                .OfType<DeviceViewModel>()
                .Select( s => s.Device )
                .ToList();
            var target = dropArguments.Target as ProjectViewModel;

            if( target == null || !draggedDevices.Any() )
                return;

            new MoveDevicesCommand
            {
                Devices = draggedDevices,
                Target = target.Project
            }.Execute( null );

            // The tree is rebuilt right away, and the moved devices are selected again in their
            // new project, which also updates the business state.
            RefreshNavigationTree();

            SelectDevices( draggedDevices );
        }

        void OnItemSelectedCommandExecute( NavigationItemViewModel selectedViewModel )
        {
            if( !OnCanSelectItem( selectedViewModel ) )
                return;

            // A single click replaces the whole selection: every item in the tree is unselected
            // before the clicked one is selected.
            UnselectProjectsAndPlantConfigurations();
            selectedViewModel.IsSelected = true;

            SetBusinessStates();
            RaiseCommandsCanExecute();
        }

        /// <summary>
        /// A change of module selection can change whether the network configurator and order list
        /// are available, so only those two commands are re-evaluated.
        /// </summary>
        void OnModuleSelected( ModuleInProjectSelectedState state )
        {
            ShowNetworkConfiguratorCommand?.RaiseCanExecuteChanged();
            ShowOrderLstCommand?.RaiseCanExecuteChanged();
        }

        void OnMultiItemSelectedCommandExecute( NavigationItemViewModel selectedViewModel )
        {
            if( !OnCanSelectItem( selectedViewModel ) )
                return;

            // Multi-select extends the selection only within one view-model type. With nothing
            // selected, the clicked item is selected. With the same exact runtime type, its
            // selection is toggled. With a different type, it falls back to a single click that
            // replaces the selection.
            NavigationItemViewModel item = SelectedItems.FirstOrDefault();
            if( item == null )
            {
                selectedViewModel.IsSelected = true;
                SetBusinessStates();
            }
            else if( selectedViewModel.GetType() == item.GetType() )
            {
                if( selectedViewModel.IsSelected )
                {
                    // The last selected item cannot be toggled off. With one device selected,
                    // clicking it again leaves it selected and sends no new state.
                    if( SelectedItems.Count() == 1 )
                        return;

                    selectedViewModel.IsSelected = false;
                }
                else
                {
                    selectedViewModel.IsSelected = true;
                }
                SetBusinessStates();
            }
            else // Type switch in selection
            {
                OnItemSelectedCommandExecute( selectedViewModel );
            }

            RaiseCommandsCanExecute();
        }

        bool OnRefreshCanExecute()
        {
            return NavigationItemViewModels != null;
        }

        void OnRefreshExecute()
        {
            RefreshNavigationTree();
        }

        static bool OnShowDc24VoltConfiguratorCommandCanExecute()
        {
            // The 24 V configurator reuses the network configurator command and tells the two
            // apart by this parameter, which is passed to both CanExecute and Execute.
            return new ShowNetworkConfiguratorCommand().CanExecute( "Dc24VoltConfigurator" );
        }

        static bool OnShowMigrationWizardCommandECanxecute()
        {
            return new ShowMigrationWizardCommand().CanExecute( "MigrationWizard" );
        }

        void OnShowDc24VoltConfiguratorCommandExecute()
        {
            // The tree selection is cleared before the configurator is shown. This changes only
            // the highlight and sends no business-state message.
            UnselectAndClearIdentifiables();
            UseCommand<ShowNetworkConfiguratorCommand>( "Dc24VoltConfigurator" );
        }

        static bool OnShowNetworkConfiguratorCommandCanExecute()
        {
            return new ShowNetworkConfiguratorCommand().CanExecute( null );
        }

        void OnShowNetworkConfiguratorCommandExecute()
        {
            UnselectAndClearIdentifiables();
            UseCommand<ShowNetworkConfiguratorCommand>();
        }

        static bool OnShowOrderLstCommandCanExecute()
        {
            return new ShowOrderListCommand().CanExecute( null );
        }

        void OnShowOrderListCommandExecute()
        {
            UnselectAndClearIdentifiables();
            UseCommand<ShowOrderListCommand>();
        }

        void OnShowMigrationWizardCommandExecute()
        {
            // Unlike the other show commands, the migration wizard leaves the tree selection as it
            // is.
            UseCommand<ShowMigrationWizardCommand>();
        }

        void OnSwitchViewCommandExecute()
        {
            // A new command instance is created on each call; SwitchViewCommand is created with a
            // CanExecute that always returns true.
            new SwitchApplicationViewCommand().Execute( null );
        }

        void OnUnSelectAllItemsCommandExecute()
        {
            UnselectProjectsAndPlantConfigurations();
            UnselectAndClearIdentifiables();
        }

        /// <summary>
        /// Null-conditional calls let this run after Dispose has set some of these commands to
        /// null.
        /// </summary>
        void RaiseCommandsCanExecute()
        {
            ShowOrderLstCommand?.RaiseCanExecuteChanged();
            ShowMigrationWizardCommand?.RaiseCanExecuteChanged();
            ShowNetworkConfiguratorCommand?.RaiseCanExecuteChanged();
            ShowDc24VoltConfiguratorCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Every rebuild starts from an empty tree, so item view models are never reused across
        /// refreshes. After the solution item has filled itself through Refresh, the selection is
        /// restored from the business state. Nothing is sent to the state machine here. Always
        /// returns true.
        /// </summary>
        public bool RefreshNavigationTree()
        {
            Reset();

            Solution solution = _solutionNavigationModel.SolutionGraph.GetSolution();
            if( null != solution )
            {
                SolutionViewModel solutionViewModel = new SolutionViewModel( _solutionNavigationModel, solution );
                NavigationItemViewModels.Add( solutionViewModel );
                solutionViewModel.Refresh();
                SelectItemsFromBusinessState();
                DisableSolutionNavigation = false;
            }
            else
            {
                DisableSolutionNavigation = true;
            }

            RaiseCommandsCanExecute();
            RaisePropertyChanged( () => NavigationItemViewModels );

            return true;
        }

        /// <summary>
        /// Each top-level item is reset before the collection is cleared, so items are reset from
        /// the top down before they are dropped.
        /// </summary>
        public override void Reset()
        {
            foreach( NavigationItemViewModel navigationItemViewModel in NavigationItemViewModels )
                navigationItemViewModel.Reset();

            NavigationItemViewModels.Clear();
        }

        /// <summary>
        /// Each top-level item is asked to select the matching devices within its own subtree.
        /// Afterwards the business state is synchronised, which sends a message only if the
        /// selection differs from the current state.
        /// </summary>
        void SelectDevices( IEnumerable<Device> devices )
        {
            List<Device> devicesToSelect = devices.ToList();

            foreach( NavigationItemViewModel itemViewModel in NavigationItemViewModels )
                itemViewModel.SelectItems( devicesToSelect );

            SetBusinessStates();
        }

        /// <summary>
        /// Only the first Identifiable of the current SelectionState is restored. If three devices
        /// were selected in the state, only one of them is selected in the rebuilt tree. If the
        /// current state is not a SelectionState, the tree is left fully unselected.
        /// </summary>
        public void SelectItemsFromBusinessState()
        {
            UnselectProjectsAndPlantConfigurations();

            SelectionState selectionState = _solutionNavigationModel.StateMachineClientBusiness.GetCurrentState() as SelectionState;
            var identifiable = selectionState?.SelectedObjects.OfType<Identifiable>().FirstOrDefault();

            if( identifiable == null )
                return;

            foreach( NavigationItemViewModel itemViewModel in NavigationItemViewModels )
            {
                itemViewModel.SelectItems( new[] { identifiable } );
            }
        }

        void SelectItemWithHighestPriority( IEnumerable<Identifiable> newItems )
        {
            // Ordering by priority and taking the last element picks the highest rank; among equal
            // ranks the last in input order wins because OrderBy is stable. Example: Project A,
            // Device B and Device C have ranks 2, 3 and 3, so they sort as A, B, C and C is
            // selected.
            Identifiable itemToSelect = newItems.OrderBy( GetSelectionPriority ).Last();

            // If the chosen item is not in the rebuilt tree, FirstOrDefault yields null and
            // OnItemSelectedCommandExecute returns without changing the selection.
            NavigationItemViewModel viewModelToSelect = NavigationItemViewModels
                .SelectMany( item => item.GetAsFlatList() )
                .FirstOrDefault( item => item.Item == itemToSelect );

            OnItemSelectedCommandExecute( viewModelToSelect );
        }

        void SetBusinessStateForDevice()
        {
            // A device item without a device cancels the whole update, so no partial device
            // selection is sent.
            List<Device> itemsToSelect = SelectedItems.OfType<DeviceViewModel>().Select( item => item.Device ).ToList();
            if( !itemsToSelect.Any() || itemsToSelect.Any( d => null == d ) )
                return;

            var devicesSelectedState = _solutionNavigationModel.StateMachineClientBusiness.GetCurrentState() as DevicesSelectedState;
            // A message is sent when the current state is not a device selection, or when
            // GetDifference between it and the tree selection yields any element. This keeps state
            // changes that come from this view from echoing back as duplicate messages.
            if( null == devicesSelectedState || devicesSelectedState.Devices.GetDifference( itemsToSelect ).Any() )
                _solutionNavigationModel.StateMachineClientBusiness.Process( new DevicesSelectedMessage( this, itemsToSelect ) );
        }

        void SetBusinessStateForProject()
        {
            // Projects that are no longer in the solution graph are dropped before the state is
            // compared, so a stale tree item cannot select a deleted project.
            List<Project> itemsToSelect = SelectedItems
                .OfType<ProjectViewModel>()
                .Select( item => item.Project )
                .Where( prj => _solutionGraph.ExistsIdentifiable( prj ) )
                .ToList();
            if( !itemsToSelect.Any() )
                return;

            var currentState = _solutionNavigationModel.StateMachineClientBusiness.GetCurrentState();
            var projectsSelectedState = currentState as ProjectsSelectedState;
            if( null == projectsSelectedState || projectsSelectedState.Projects.GetDifference( itemsToSelect ).Any() )
            {
                // No message is sent while the state machine has no current state.
                if ( null != currentState )
                   _solutionNavigationModel.StateMachineClientBusiness.Process(
                        new ProjectsSelectedMessage( this, itemsToSelect ) );
            }
        }

        void SetBusinessStateForSolution()
        {
            List<Solution> itemsToSelect = SelectedItems
                .OfType<SolutionViewModel>()
                .Select( item => item.Solution )
                .Where( s => _solutionGraph.ExistsIdentifiable( s ) ).ToList();
            if( !itemsToSelect.Any() )
                return;

            var currentState = _solutionNavigationModel.StateMachineClientBusiness.GetCurrentState();

            var projectsSelectedState = currentState as ProjectsSelectedState;
            // The selected solution is sent as a ProjectsSelectedMessage, so an existing
            // project-selection state with no difference from it suppresses the message.
            if( null != projectsSelectedState && !projectsSelectedState.Projects.GetDifference( itemsToSelect ).Any() )
                return;

            if( null != currentState )
                _solutionNavigationModel.StateMachineClientBusiness.Process( new ProjectsSelectedMessage( this, itemsToSelect ) );
        }

        void SetBusinessStates()
        {
            // A closed solution leaves nothing to select, so any tree selection is kept out of the
            // business state.
            if( _solutionNavigationModel.StateMachineClientBusiness.GetCurrentState() is SolutionClosedState )
                return; // So there is not an effect like != selected item.

            if( false == SelectedItems.Any() )
                return;

            // The business state is set only when every selected item has the same view-model
            // type. A mixed selection, such as a device together with a project, sends nothing.
            List<NavigationItemViewModel> selectedTypes = SelectedItems.DistinctBy( viewModel => viewModel.GetType() ).ToList();
            if( 1 != selectedTypes.Count )
                return;
            NavigationItemViewModel first = selectedTypes.First();
            if( first is SolutionViewModel )
            {
                SetBusinessStateForSolution();
                return;
            }
            if( first is DeviceViewModel )
            {
                SetBusinessStateForDevice();
                return;
            }
            if( first is ProjectViewModel )
                SetBusinessStateForProject();
        }

        void UnselectAndClearIdentifiables()
        {
            // Only items that are currently selected are touched. Setting IsSelected to false on a
            // yielded item does not stop the walk from reaching that item's children.
            foreach( NavigationItemViewModel itemViewModel in SelectedItems )
                itemViewModel.IsSelected = false;
        }

        void UnselectProjectsAndPlantConfigurations()
        {
            foreach( NavigationItemViewModel itemViewModel in NavigationItemViewModels )
                itemViewModel.UnselectAll();
        }

        /// <summary>
        /// Each call creates a new command instance. Afterwards every show command re-evaluates its
        /// CanExecute, because the executed command may have changed what is available.
        /// </summary>
        void UseCommand<T>( object parameter = null ) where T : ApplicationCommand, new()
        {
            new T().Execute( parameter );
            RaiseCommandsCanExecute();
        }

        #endregion
    }
}
