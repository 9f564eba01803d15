using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
using Cyravex.Windows.DragAndDrop;
using Cyravex.DesignPatterns;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.DeviceChooser
{
    /// <summary>
    /// This is the main viewModel for the chooser.
    /// </summary>
    public class ChooserMainViewModel : ViewModelBase, IDataSender, IObserver
    {
        #region fields

        private ConfiguratorCore _configuratorCore;
        private ObservableCollection<ProjectItemViewModel> _projectViewModels;
        private ObservableCollection<ChooserValueObject> _chooserItems;
        private ObservableCollection<ChooserMainViewModel> _items;
        private string _chooserItemsText;

        #endregion

        #region constructor

        /// <summary>
        /// Creates a new chooser item view model.
        /// </summary>
        public ChooserMainViewModel()
        {
            _configuratorCore = ConfiguratorCore.GetInstance();
            // Subscribed before the projects are filled in, so every Add in
            // CreateProjectItemViewModel rebuilds the chooser list; with three projects it is
            // rebuilt four times, counting the Clear.
            _configuratorCore.SelectedProjects.CollectionChanged += OnSelectedProjectsChanged;

            CreateProjectItemViewModel();
            // The view model puts itself into Items, which is unusual: it gives the view a
            // one-element collection to bind to.
            Items.Add(this);
            CreateChooserItems();

            // Attached last, so change notifications only arrive once the project and chooser
            // lists exist.
            _configuratorCore.ChangeTracking.Manager.Attach(this, NotificationFilter);
        }

        #endregion //constructor

        #region properties

        /// <summary>
        /// Gets the view model properties.
        /// </summary>
        public ObservableCollection<ChooserValueObject> ChooserItems
        {
            get { return _chooserItems ?? (_chooserItems = new ObservableCollection<ChooserValueObject>()); }
        }

        /// <summary>
        /// Gets or sets the chooser items text.
        /// </summary>
        public string ChooserItemsText
        {
            get { return _chooserItemsText; }
            set
            {
                _chooserItemsText = value;
                RaisePropertyChanged(() => ChooserItemsText);
            }
        }

        #region chooser items

        /// <summary>
        /// Sets the items for the device chooser combobox.
        /// </summary>
        private void CreateChooserItems()
        {
            // Every rebuild resets and clears the old items first, so the list never holds devices
            // of projects that were unchecked.
            ResetChooserItems();

            // Null after Dispose; a late collection change then only clears the list.
            if (null == _configuratorCore) return;

            // Write all items of the project in the ChooserItems Collection
            foreach (var project in _configuratorCore.SelectedProjects.OrderBy(p => p.Name))
            {
                var directDevices = ProjectHelper.GetDirectDevices(_configuratorCore.SolutionGraph, project, false);
                foreach (var device in GetNotPlacedDevices(directDevices).OrderBy(d => d.Name))
                {
                    ChooserItems.Add(new ChooserValueObject(device, project, _configuratorCore));
                }
            }

            CreateSelectionText();
        }

       
        /// <summary>
        /// Lazy: the placement state is read while the caller enumerates, not when this is called.
        /// </summary>
        private IEnumerable<Device> GetNotPlacedDevices(IEnumerable<Device> devices)
        {
            foreach (var device in devices)
            {
                var networkProperties = _configuratorCore.GetNetworkProperties(device);
                if (!networkProperties.IsPlaced)
                    yield return device;
            }
        }

        #endregion

        #region projects

        /// <summary>
        /// Creates a collection filled with all Projects in the solution.
        /// This collection is used for filling the project combobox.
        /// </summary>
        private void CreateProjectItemViewModel()
        {
            var solution = SolutionHelper.GetSolution(_configuratorCore.SolutionGraph);
            if (null == solution)
            {
                return;
            }

            var projects = SolutionHelper.GetProjects(_configuratorCore.SolutionGraph, solution).ToList();
            if (!projects.Any())
            {
                return;
            }

            // All projects of the solution start checked; the earlier selection in the shared core
            // is dropped.
            _configuratorCore.SelectedProjects.Clear();
            projects.ForEach(proj => _configuratorCore.SelectedProjects.Add(proj));

            foreach (var project in projects)
            {
                Projects.Add(new ProjectItemViewModel(project, _configuratorCore));
            }
        }

        #endregion

        /// <summary>
        /// Creates a string out of all the selected combobox items, and sets it as the header of the expand
        /// button for the chooser panel.
        /// </summary>
        private void CreateSelectionText()
        {
            var builder = new StringBuilder();

            if (null == _configuratorCore || !_configuratorCore.SelectedProjects.Any())
            {
                ChooserItemsText = string.Empty;
                return;
            }

            var selectedProjects = _configuratorCore.SelectedProjects;
            for (var i = 0; i < selectedProjects.Count(); i++)
            {
                // No separator after the last name; for projects A, B and C the text is "A, B, C".
                // Names are taken in collection order, not sorted like the chooser items.
                builder.Append(i == selectedProjects.Count() - 1
                    ? selectedProjects[i].Name
                    : selectedProjects[i].Name + ", ");
            }

            // Only an empty builder gives null, which happens only if every project name is empty.
            ChooserItemsText = 1 > builder.Length ? null : builder.ToString();
        }

        #endregion //properties

        #region IDataSender implementation

        /// <summary>
        /// Gets the data that user selected from chooser list.
        /// </summary>
        public object Data
        {
            get { return ChooserItems.Where(item => item.IsSelected).ToList(); }
        }

        /// <summary>
        /// Gets the value indicating whether or not user selected something from chooser list.
        /// </summary>
        public bool HasData
        {
            get { return ChooserItems.Any(item => item.IsSelected); }
        }
        #endregion

        #region observer pattern

        /// <summary>
        /// Checks if the device has changed and changes the place-status of the device in the device chooser.
        /// </summary>
        /// <param name="devices">Devices to check.</param>
        private void InvestigateChangedDevice(IEnumerable<Device> devices)
        {
            if (null == _configuratorCore)
            {
                return;
            }

            foreach (var device in devices)
            {
                // Devices without a parent project or in an unchecked project are ignored, so the
                // list only ever holds devices of checked projects.
                var project = _configuratorCore.SolutionGraph.GetParent<Project>(device);
                if (null == project)
                {
                    continue;
                }

                if (!_configuratorCore.SelectedProjects.Contains(project))
                {
                    continue;
                }

                if (_configuratorCore.GetNetworkProperties(device).IsPlaced)
                {
                    // Items are matched by device Id. A device that became unplaced is appended at
                    // the end, so the list is no longer sorted by name until the next rebuild.
                    var item = ChooserItems.FirstOrDefault(i => i.Device.Id == device.Id);
                    if (null != item)
                    {
                        ChooserItems.Remove(item);
                    }
                }
                else
                {
                    var item = ChooserItems.FirstOrDefault(i => i.Device.Id == device.Id);
                    if (null == item)
                    {
                        ChooserItems.Add(new ChooserValueObject(device, project, _configuratorCore));
                    }
                }
            }
        }

        /// <summary>
        /// Gets an observable collection of network project helper.
        /// </summary>
        public ObservableCollection<ChooserMainViewModel> Items
        {
            get { return _items ?? (_items = new ObservableCollection<ChooserMainViewModel>()); }
        }

        /// <summary>
        /// Filters only for combination of device and its binding.
        /// </summary>
        /// <param name="subject">The changed subject.</param>
        /// <param name="args">The changed args.</param>
        /// <returns>
        /// The filtered combination of device and its binding.
        /// </returns>
        public IEnumerable<IEnumerable<object>> NotificationFilter(object subject, object args)
        {
            // Only the nested form sent by the change tracking manager is accepted; anything else
            // yields null, which is taken to mean nothing to report.
            var collection = subject as IEnumerable<IEnumerable<object>>;
            if (null == collection)
            {
                return null;
            }

            var list = new List<IEnumerable<object>>();
            foreach (var sub in collection)
            {
                var objects = sub.ToList();

                // Only the first object of each group decides; an empty group throws here.
                var networkModell = objects[0] as Device;
                if (null != networkModell)
                {
                    list.Add(objects);
                }
            }
            // Null rather than an empty list when no group starts with a device.
            return 0 < list.Count ? new List<IEnumerable<object>>(list) : null;
        }

        /// <summary>
        /// Called when observer subject has been updated.
        /// </summary>
        /// <param name="sender">The subject which has been updated.</param>
        /// <param name="arg">The object of the updated subject.</param>
        public void ObserverSubjectUpdated(object sender, object arg)
        {
            var collection = sender as IEnumerable<IEnumerable<object>>;
            if (null == collection)
            {
                return;
            }

            var devices = new List<Device>();
            foreach (var sub in collection)
            {
                var objects = sub.ToList();

                if (objects[0] is Device)
                {
                    var networkModell = objects[0] as Device;

                    // A device that appears in several groups is checked only once.
                    if (!devices.Contains(networkModell))
                    {
                        devices.Add(networkModell);
                    }
                }
            }

            if (devices.Any())
            {
                InvestigateChangedDevice(devices);
            }
        }

        #endregion //observer pattern   

        /// <summary>
        /// Is called when selected projects collection is changed.
        /// </summary>
        private void OnSelectedProjectsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CreateChooserItems();
        }

        #region project list methods

        /// <summary>
        /// Gets the collection of project view models.
        /// </summary>
        //get; this has to be public for the combobox of the view to be accessible
        public ObservableCollection<ProjectItemViewModel> Projects
        {
            get { return _projectViewModels ?? (_projectViewModels = new ObservableCollection<ProjectItemViewModel>()); }
        }

        #endregion //project list methods

        #region IDisposable Members

        /// <summary>
        /// Disposes the view model.
        /// </summary>
        public override void Dispose()
        {
            // Unsubscribe and detach first so no notification rebuilds lists that are being torn
            // down.
            _configuratorCore.SelectedProjects.CollectionChanged -= OnSelectedProjectsChanged;
            _configuratorCore.ChangeTracking.Manager.Detach(this);
            ResetChooserItems();
            foreach (var item in Projects)
            {
                item.Reset();
            }
            ChooserItemsText = null;
            Projects.Clear();
            Items.Clear();
            // This also resets the shared core obtained from GetInstance, so it affects every
            // other user of that instance.
            _configuratorCore.Reset();
            _configuratorCore = null;
        }
        /// <summary>
        /// Resets choser items.
        /// </summary>
        private void ResetChooserItems()
        {
            foreach (var item in ChooserItems)
            {
                item.Reset();
            }
            ChooserItems.Clear();
        }
        #endregion //IDisposable Members

    }
}
