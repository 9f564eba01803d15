/*
 * Breadcrumb view model showing the chain of solution items for whatever the business state
 * machine currently selects, and letting the user jump to an earlier crumb. The constructor
 * resolves services and subscribes to every business state, so each state change rebuilds the
 * crumbs through Update. Picking a crumb other than the last sends a device or project selection
 * to the business state machine, then a "Projects" portal module selection to the application
 * state machine. Culture changes only refresh the existing crumbs.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Collections.ObjectModel;
using Cyravex.Linq;
using Cyravex.ServiceLocation;
using Cyravex.State;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cyravex.SelectionTool.Program.Navigation.PortalView.ViewModels.Details.BreadCrumbs
{
    public class ProjectNavigationViewModel : BreadCrumbBaseViewModel
    {
        private ObservableCollection<ItemViewModel> _breadCrumbItems;
        private IStateMachineClientApplication _applicationStateClient;
        private IStateMachineClientBusiness _businessStateClient;
        private ILocaleAppComponent _localeAppComponent;
        private IProductService _productService;
        private ItemViewModel _selectedBreadCrumbItem;
        private ISolutionGraph _solutionGraph;

        public ProjectNavigationViewModel()
        {
            DefineServices();
            Update();
        }

        /// <summary>
        /// The collection is created lazily and is never null.
        /// </summary>
        public ObservableCollection<ItemViewModel> BreadCrumbItems => _breadCrumbItems ?? (_breadCrumbItems = new ObservableCollection<ItemViewModel>());

        public ItemViewModel SelectedBreadCrumbItem
        {
            get
            {
                return _selectedBreadCrumbItem;
            }
            set
            {
                // The chosen crumb's business item is selected before the change notification.
                // Update bypasses this by writing the field directly.
                _selectedBreadCrumbItem = value;
                SelectBusinessItem(_selectedBreadCrumbItem);
                RaisePropertyChanged(() => SelectedBreadCrumbItem);
            }
        }

        private void ClearBreadCrumb()
        {
            // Crumbs are disposed before removal, since every rebuild creates new ItemViewModels.
            BreadCrumbItems.ForEach(item =>
            {
                item.Dispose();
            });
            BreadCrumbItems.Clear();
        }

        private void DefineServices()
        {
            IServiceLocator serviceLocator = ServiceLocator.Current;
            // Without a service locator, every service field stays null.
            if (serviceLocator == null)
            {
                return;
            }

            _solutionGraph = serviceLocator.GetInstance<ISolutionGraph>();

            _businessStateClient = serviceLocator.GetInstance<IStateMachineClientBusiness>();
            // The predicate accepts every state, so any business state change calls
            // OnBusinessStateChanged.
            _businessStateClient.Subscribe<IState>(OnBusinessStateChanged, (state) => true);

            _productService = serviceLocator.GetInstance<IProductService>();
            _localeAppComponent = serviceLocator.GetInstance<ILocaleAppComponent>();
            _applicationStateClient = serviceLocator.GetInstance<IStateMachineClientApplication>();
        }

        private IEnumerable<ItemViewModel> GetBreadCrumbItem()
        {
            // An empty solution graph, or a current state that is not a SelectionState, gives no
            // crumbs.
            if (SolutionGraphHelper.IsEmpty(_solutionGraph))
            {
                return new List<ItemViewModel>();
            }

            SelectionState businessState = _businessStateClient.GetCurrentState() as SelectionState;
            if (null == businessState)
            {
                return new List<ItemViewModel>();
            }

            Identifiable foundIdentifiable;

            // Slot, module and rack states are anchored at their parent Device. Device and project
            // states use the selected object itself, and any other SelectionState uses the whole
            // solution.
            if (businessState is SlotsSelectedState)
            {
                foundIdentifiable = _solutionGraph.GetParent<Device>(((SlotsSelectedState)businessState).Slot);
            }
            else if (businessState is ModuleSelectedState)
            {
                foundIdentifiable = _solutionGraph.GetParent<Device>(((ModuleSelectedState)businessState).Module);
            }
            else if (businessState is RackSelectedState)
            {
                foundIdentifiable = _solutionGraph.GetParent<Device>(((RackSelectedState)businessState).Rack);
            }
            else if (businessState is DevicesSelectedState)
            {
                foundIdentifiable = ((DevicesSelectedState)businessState).Device;
            }
            else if (businessState is ProjectsSelectedState)
            {
                foundIdentifiable = ((ProjectsSelectedState)businessState).Project;
            }
            else
            {
                foundIdentifiable = _solutionGraph.GetSolution();
            }

            IEnumerable<Identifiable> items = SolutionGraphHelper.GetSolutionTree(_solutionGraph, foundIdentifiable);

            // This is a lazy projection; the ItemViewModels are created when Update enumerates it
            // in AddRange.
            return items.Select(item => new ItemViewModel(item, _productService, _localeAppComponent));
        }

        private void OnBusinessStateChanged(IState state)
        {
            Update();
        }

        protected internal override void OnCultureChanged()
        {
            // Each existing crumb is refreshed in place; the list itself is not rebuilt.
            BreadCrumbItems.ForEach(item =>
            {
                item.Refresh();
            });
        }

        public override void Refresh()
        {
            base.Refresh();

            Update();
        }

        private void SelectBusinessItem(ItemViewModel breadCrumbItem)
        {
            if (breadCrumbItem?.Identifiable == null)
            {
                return;
            }

            // The last crumb is the current selection, so choosing it sends nothing.
            if (BreadCrumbItems.IsLast(breadCrumbItem))
            {
                return;
            }

            Switch<Identifiable>.Create(breadCrumbItem.Identifiable)
                .Case(item => item is Device).Execute(() =>
                {
                    UpdateBusinessStateClient(new DevicesSelectedMessage(this, (Device)breadCrumbItem.Identifiable));
                }).Break()
                .Case(item => item is Project).Execute(() =>
                {
                    UpdateBusinessStateClient(new ProjectsSelectedMessage(this, (Project)breadCrumbItem.Identifiable));
                }).Break()
                .Case(item => item is Solution).Execute(() =>
                {
                    // A Solution crumb is sent as a ProjectsSelectedMessage, the same message type
                    // used for a project.
                    UpdateBusinessStateClient(new ProjectsSelectedMessage(this, (Solution)breadCrumbItem.Identifiable));
                }).Break();
        }

        private void Update()
        {
            ClearBreadCrumb();
            BreadCrumbItems.AddRange(GetBreadCrumbItem());
            // Written to the field rather than the property, so selecting the newest crumb sends
            // nothing back to the state machines. An empty list leaves the selection null.
            _selectedBreadCrumbItem = BreadCrumbItems.LastOrDefault();
            RaisePropertyChanged(() => SelectedBreadCrumbItem);
        }

        private void UpdateBusinessStateClient(IdentifiableSelectedMessage stateTrigger)
        {
            if (stateTrigger == null)
            {
                throw new ArgumentNullException(nameof(stateTrigger));
            }

            // The business selection is processed first, then the application is switched to the
            // "Projects" portal module.
            _businessStateClient.Process(stateTrigger);
            _applicationStateClient.Process(new PortalModuleSelectedTechMessage(this, "Projects"));
        }
    }
}
