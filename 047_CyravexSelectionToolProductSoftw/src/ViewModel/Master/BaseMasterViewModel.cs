using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Cyravex.Base;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware;
using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Core;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism;
using Cyravex.Base.Windows.SelectionTool.Controls.ContentControl;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific;
using Cyravex.Business.SelectionTool.Specific.DeviceCreation;
using Cyravex.ComponentModel;
using Cyravex.DesignPatterns;
using Cyravex.SelectionTool.Product.SoftwareConnections.Model;
using Cyravex.SelectionTool.Product.SoftwareConnections.View;
using Cyravex.ServiceLocation;
using Cyravex.Transaction;
using Cyravex.Windows.Prism;
using Cyravex.Windows.Prism.Popup;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.SoftwareConnections.ViewModel.Master
{
    /// <summary>
    ///     Base ViewModel for software connection Module.
    /// </summary>
    public abstract class BaseMasterViewModel : ModuleViewModelBase, IHideableModule, IObserver
    {
        #region Text Ids

        protected const string AddAutomationConnection = "SoftwareConnections.AddConnection.Automation";
        protected const string AddEngineeringConnection = "SoftwareConnections.AddConnection.Engineering";
        protected const string AddFieldPgConnection = "SoftwareConnections.AddConnection.FieldPg";
        protected const string AddRuntimeConnection = "SoftwareConnections.AddConnection.Runtime";
        protected const string AddSinemaRemoteConnection = "SoftwareConnections.AddConnection.SinemaRemoteConnect";
        protected const string Description2 = "SoftwareConnections.Description2";
        protected const string GeneralConnectionsDescription = "SoftwareConnections.Description2.GeneralConnections";

        #endregion Text Ids

        #region Fields

        private ObservableCollection<SoftwareConnectionViewModel> _existingSoftwareViewModels;
        private ObservableCollection<SoftwareConnectionViewModel> _lastSelectedSoftwares;
        private ObservableCollection<SoftwareConnectionViewModel> _selectedSoftwares;
        protected Device Device;

        #endregion Fields

        #region Constructor

        /// <summary>
        ///     Initializes a new instance of the <see cref="BaseMasterViewModel" /> class
        /// </summary>
        /// <param name="applicationModuleName">ApplicationModuleName is needed for texts</param>
        protected BaseMasterViewModel(string applicationModuleName) : base(applicationModuleName)
        {
            ApplicationModuleName = applicationModuleName;

            DefineServices();

            AddConnectionCommand = new DelegateCommand(OnAddConnectionCommandExecute, OnAddConnectionCommandCanExecute);
        }

        #endregion Constructor

        #region Commands

        /// <summary>
        ///     Add a new device
        /// </summary>
        public DelegateCommand AddConnectionCommand { get; private set; }

        #endregion Commands

        #region Properties

        /// <summary>
        ///     Gets the text id for add connection command.
        ///     Needs to be overridden in order to use this base class
        /// </summary>
        public abstract string AddConnectionTextId { get; }

        /// <summary>
        ///     Application module name is needed for base class methods and properties
        /// </summary>
        protected string ApplicationModuleName { get; }

        /// <summary>
        ///     Gets the change tracking service.
        /// </summary>
        public IChangeTrackingService ChangeTrackingService { get; private set; }

        /// <summary>
        ///     Gets the text of description line two.
        /// </summary>
        public virtual string DescriptionTextId2
        {
            get { return Description2; }
        }

        /// <summary>
        ///     Gets or sets the matching list of existing software viewModels
        /// </summary>
        public ObservableCollection<SoftwareConnectionViewModel> ExistingSoftwareViewModels
        {
            get { return _existingSoftwareViewModels; }
            set
            {
                _existingSoftwareViewModels = value;
                RaisePropertyChanged(() => ExistingSoftwareViewModels);
            }
        }

        /// <summary>
        ///     Gets the header text id.
        /// </summary>
        public string HeaderTextId
        {
            // The selector type string doubles as the header text id.
            get { return SoftwareSelectorType; }
        }

        /// <summary>
        ///     Gets the locale component.
        /// </summary>
        protected ILocaleAppComponent LocaleAppComponent { get; private set; }

        /// <summary>
        ///     Gets the popup service.
        /// </summary>
        protected IPopupService PopupService { get; private set; }

        /// <summary>
        ///     Gets the product service.
        /// </summary>
        protected IProductService ProductService { get; private set; }

        /// <summary>
        ///     Gets or sets the selected softwares.
        /// </summary>
        public ObservableCollection<SoftwareConnectionViewModel> SelectedSoftwares
        {
            get { return _selectedSoftwares; }
            set
            {
                _selectedSoftwares = value;
                RaisePropertyChanged(() => SelectedSoftwares);
            }
        }

        /// <summary>
        ///     Gets the mode of the content selection table.
        /// </summary>
        public GhostSelectionMode SelectionMode
        {
            // Single or multiple selection is derived from the selector type.
            get { return SoftwareConnectionsHelper.GetSelectionMode(SoftwareSelectorType); }
        }

        /// <summary>
        ///     Gets the protected solution graph.
        /// </summary>
        protected ISolutionGraph SolutionGraph { get; private set; }

        /// <summary>
        ///     Gets the text app component.
        /// </summary>
        protected ITextAppComponent TextAppComponent { get; private set; }

        /// <summary>
        ///     Gets the type of the software selector.
        /// </summary>
        protected abstract string SoftwareSelectorType { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        ///     Filter for the change tracking
        /// </summary>
        /// <param name="changedObjects">change object list</param>
        /// <param name="args">parameter for filter</param>
        /// <returns>change object list</returns>
        private static IEnumerable<IEnumerable<object>> ChangeTrackingFilter(object changedObjects, object args)
        {
            // Anything that is not a nested list of objects is dropped. Returning null appears to
            // mean "no notification" to the change tracking manager.
            var nestedChangedObjectList = changedObjects as IEnumerable<IEnumerable<object>>;
            if (nestedChangedObjectList == null)
            {
                return null;
            }
            var filteredNestedChangedObjectList = new List<IEnumerable<object>>();

            //Define the filter for changed Objects of each level. In this case only for connections
            foreach (var changedObjectsInserted in nestedChangedObjectList)
            {
                var changedObjectsInsertedList = changedObjectsInserted.ToList();
                // Each inner list is classified by its first element alone. The list is assumed to
                // be non-empty and uniform in type; an empty inner list would throw here.
                if (changedObjectsInsertedList[0] is Connection)
                {
                    filteredNestedChangedObjectList.Add(changedObjectsInsertedList);
                }
            }

            // If no connection level is present, null is returned, so changes to other object
            // types do not refresh this module.
            if (!filteredNestedChangedObjectList.Any())
            {
                return null;
            }

            return new List<IEnumerable<object>>(filteredNestedChangedObjectList);
        }

        /// <summary>
        ///     Defines the services.
        /// </summary>
        private void DefineServices()
        {
            // If no locator is set, all services stay null, and later calls that use
            // SolutionGraph, PopupService or ChangeTrackingService would throw.
            IServiceLocator serviceLocator = ServiceLocator.Current;

            if (serviceLocator == null)
            {
                return;
            }

            SolutionGraph = serviceLocator.GetInstance<ISolutionGraph>();
            ProductService = serviceLocator.GetInstance<IProductService>();
            LocaleAppComponent = serviceLocator.GetInstance<ILocaleAppComponent>();
            TextAppComponent = serviceLocator.GetInstance<ITextAppComponent>();
            PopupService = serviceLocator.GetInstance<IPopupService>();
            ChangeTrackingService = serviceLocator.GetInstance<IChangeTrackingService>();
        }

        /// <summary>
        ///     Executes the business command. Adds or Removes software devices from device
        /// </summary>
        /// <param name="addedViewModels">The added view models.</param>
        /// <param name="removedViewModels">The removed view models.</param>
        private void ExecuteBusinessCommand(IEnumerable<SoftwareConnectionViewModel> addedViewModels, IEnumerable<SoftwareConnectionViewModel> removedViewModels)
        {
            var businessCommand = new CreateOrUpdateSoftwareDeviceCommand();
            // The project is resolved from the current Device. It is passed into every meta info,
            // so all additions and removals in one command target the same project.
            var currentProject = SolutionGraph.GetParent<Project>(Device);

            foreach (SoftwareConnectionViewModel addedVM in addedViewModels)
            {
                // The connection type depends on both the selector type of this module and the
                // software's device type.
                var connectionType = SoftwareSelectorHelper.GetConnectionType(SoftwareSelectorType, addedVM.SoftwareDevice.DeviceTypeId);

                var metaInfo = new SoftwareDeviceMetaInfos(currentProject, Device, addedVM.SoftwareDevice.DeviceTypeId, addedVM.SoftwareDevice, SoftwareDeviceMetaInfos.Actions.Add, connectionType, addedVM.Mlfb);
                businessCommand.SoftwareDeviceMetaInfos.Add(metaInfo);
            }

            foreach (SoftwareConnectionViewModel removedVM in removedViewModels)
            {
                var connectionType = SoftwareSelectorHelper.GetConnectionType(SoftwareSelectorType, removedVM.SoftwareDevice.DeviceTypeId);

                var metaInfo = new SoftwareDeviceMetaInfos(currentProject, Device, removedVM.SoftwareDevice.DeviceTypeId, removedVM.SoftwareDevice, SoftwareDeviceMetaInfos.Actions.Remove, connectionType, removedVM.Mlfb);
                businessCommand.SoftwareDeviceMetaInfos.Add(metaInfo);
            }

            // All additions and removals are sent as one business command in a single Execute
            // call.
            businessCommand.Execute(null);
        }

        /// <summary>
        ///     Determines whether the module is visible for the selected business item.
        /// </summary>
        /// <param name="selectedBusinessItem">The selected business item.</param>
        /// <returns>Returns true if the module is visible; otherwise false.</returns>
        public abstract bool IsModuleVisible(Identifiable selectedBusinessItem);

        /// <summary>
        ///     Called when business object was changed.
        /// </summary>
        /// <param name="changedObjects">The changed objects.</param>
        /// <param name="arg">The arg.</param>
        public void ObserverSubjectUpdated(object changedObjects, object arg)
        {
            // Only a List of inner sequences is accepted here, which matches what
            // ChangeTrackingFilter returns. Any other payload is ignored and does not refresh.
            var changedObjectsList = changedObjects as List<IEnumerable<object>>;

            if (changedObjectsList == null)
            {
                return;
            }

            // Refresh rebuilds the view models and attaches this observer again.
            Refresh();
        }

        /// <summary>
        ///     Determines whether [can add connection command execute].
        /// </summary>
        /// <returns>Returns true if it could be executed; otherwise false.</returns>
        private static bool OnAddConnectionCommandCanExecute()
        {
            return true;
        }

        /// <summary>
        ///     Called when [add connection] is executed.
        /// </summary>
        private void OnAddConnectionCommandExecute()
        {
            var popupViewModel = new CreateNewSoftwarePopupViewModel(SoftwareSelectorType, Device, AddConnectionTextId);
            // The popup is modal. Any software it creates reaches this module only through change
            // tracking, which then refreshes the lists.
            PopupService.ShowModal<CreateNewSoftwarePopupView>(popupViewModel, null);
        }

        /// <summary>
        ///     Called when software was selected.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs" /> instance containing the event data.</param>
        private void OnSelectedSoftwaresChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The previous and new selection are compared item by item, so one CollectionChanged
            // event yields every addition and removal since the last snapshot. For example, last
            // {A, B} and now {B, C} gives added {C} and removed {A}.
            List<SoftwareConnectionViewModel> addedViewModels = SelectedSoftwares.Where(item => !_lastSelectedSoftwares.Contains(item)).ToList();
            List<SoftwareConnectionViewModel> removedViewModels = _lastSelectedSoftwares.Where(item => !SelectedSoftwares.Contains(item)).ToList();

            // The business command runs on every change to the selection, even when both lists are
            // empty.
            ExecuteBusinessCommand(addedViewModels, removedViewModels);
        }

        /// <summary>
        ///     Refreshes the properties.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();

            // Refreshes the connections.
            RefreshConnections();

            // Attach is called on every refresh, after the connections are rebuilt, so the filter
            // applies to changes made from this point on.
            ChangeTrackingService.Manager.Attach(this, ChangeTrackingFilter);
        }

        /// <summary>
        ///     Refresh the connections.
        /// </summary>
        protected virtual void RefreshConnections()
        {
            // Determine the device
            Device = SoftwareForHardwareFactory.GetDevice();

            // With no device, both lists are emptied and no handler is attached, so the view shows
            // nothing and selecting triggers no command.
            if (Device == null)
            {
                ExistingSoftwareViewModels = new ObservableCollection<SoftwareConnectionViewModel>();
                SelectedSoftwares = new ObservableCollection<SoftwareConnectionViewModel>();

                return;
            }

            // The old collection is unhooked before it is replaced; otherwise edits to a stale
            // collection would still trigger business commands.
            if (SelectedSoftwares != null)
            {
                SelectedSoftwares.CollectionChanged -= OnSelectedSoftwaresChanged;
            }

            var softwareConnections = SoftwareConnectionsHelper.GetExistingSoftware(SolutionGraph, ProductService, SoftwareSelectorType, Device);
            var viewModels = new ObservableCollection<SoftwareConnectionViewModel>();

            // Create view models
            foreach (SoftwareConnection softwareConnection in softwareConnections)
            {
                viewModels.Add(new SoftwareConnectionViewModel(softwareConnection, false));
            }

            ExistingSoftwareViewModels = new ObservableCollection<SoftwareConnectionViewModel>(viewModels);

            // Determine selected software
            _lastSelectedSoftwares = new ObservableCollection<SoftwareConnectionViewModel>(ExistingSoftwareViewModels.Where(software => null != software.SoftwareConnection.ConnectionToCurrentDevice));

            // Initialize the selection
            SelectedSoftwares = new ObservableCollection<SoftwareConnectionViewModel>(_lastSelectedSoftwares);

            // The handler is attached only after the new collection has been filled, so filling it
            // does not send the initial selection back as a change.
            SelectedSoftwares.CollectionChanged += OnSelectedSoftwaresChanged;
        }

        /// <summary>
        ///     Resets this instance.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            if (SelectedSoftwares != null)
            {
                SelectedSoftwares.CollectionChanged -= OnSelectedSoftwaresChanged;
            }

            // This detaches the observer so that further project changes no longer refresh the
            // module once it is reset.
            ChangeTrackingService.Manager.Detach(this);
        }

        #endregion Methods
    }
}
