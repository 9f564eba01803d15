/*
 * Keeps an observable collection of list element view models in step with a list node that the
 * core resolves by name under a parent composition. Refresh re-resolves that node, moves the
 * ObjectChanged subscription onto it, raises a change for ShowOption and rebuilds the children. A
 * rebuild detaches the old view models' request handlers, resets them, and creates fresh view
 * models from the core's current children. Create and remove requests from the children are
 * forwarded to the core. Reset detaches from the node and empties the collection.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Cyravex.ComponentModel;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Core
{
    public class ObservableUserSelectionList : ObservableCollection<ListElementViewModel>
    {
        #region Fields

        private readonly UserSelectionConfiguratorComposition _compositionModel;
        private readonly IUserSelectionConfiguratorCore _core;
        private readonly string _name;
        /// <summary>
        /// This is null before the first Refresh and after Reset. Until Refresh runs again,
        /// CreateNewElement and UpdateCount pass null to the core.
        /// </summary>
        private UserSelectionConfiguratorList _listModel;

		#endregion Fields

		#region Constructors

		public ObservableUserSelectionList(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition parent, string name)
        {
            _core = core;
            _compositionModel = parent;
            _name = name;
        }

		#endregion Constructors

		#region Properties

		public bool ShowOption
        {
            // This is false while no list model is resolved.
            get { return _listModel?.Visible ?? false; }
        }

        #endregion Properties

        #region Methods

        private void ClearChildren()
        {
            // Handlers are removed before each reset, so that old view models can no longer send
            // create or remove requests into this list.
            foreach (ListElementViewModel child in this)
            {
                UnregisterEvents(child);
                child.Reset();
            }
            Clear();
        }

        public UserSelectionConfiguratorListElement CreateNewElement()
        {
            return _core.AddNewListElement(_listModel);
        }

        private void OnCreateElement(object sender, System.EventArgs e)
        {
            // The returned element is discarded and nothing is added here. The collection only
            // gains a view model when RefreshChildren runs again.
            CreateNewElement();
        }

        private void OnRemoveElement(object sender, System.EventArgs e)
        {
            // Only handlers registered in RegisterEvents reach this point, so the sender is a
            // ListElementViewModel. The direct cast would throw for any other sender.
            ListElementViewModel viewModel = (ListElementViewModel)sender;
            _core.RemoveListElement(viewModel.ListElementModel);
        }

        /// <summary>
        /// Unsubscribing the previous model first stops a replaced node from still triggering
        /// rebuilds. It also keeps repeated Refresh calls from subscribing the same handler twice.
        /// </summary>
        public void Refresh()
        { if (_listModel != null)
                _listModel.ObjectChanged -= RefreshChildren;

            // The direct cast throws if the named child is not a list.
            _listModel = (UserSelectionConfiguratorList)_core.GetCompositionChild(_compositionModel, _name);

            _listModel.ObjectChanged += RefreshChildren;

            OnPropertyChanged(new PropertyChangedEventArgs("ShowOption"));
            RefreshChildren();
        }

        private void RefreshChildren(object sender, ObjectChangedEventArgs e)
        {
            OnPropertyChanged(new PropertyChangedEventArgs("ShowOption"));
            RefreshChildren();
        }

        private void RefreshChildren()
        {
            ClearChildren();

            // Each call rebuilds the collection from scratch, so the view models from the previous
            // build are discarded.
            foreach (UserSelectionConfiguratorListElement child in _core.GetChildren(_listModel))
            {
                ListElementViewModel vm = _core.CreateNewListElementViewModel(child);
                // Handlers are attached before the view model is added and refreshed.
                RegisterEvents(vm);
                Add(vm);
                vm.Refresh();
            }
        }

        private void RegisterEvents(ListElementViewModel moduleRowViewModel)
        {
            moduleRowViewModel.RequestCreateElement += OnCreateElement;
            moduleRowViewModel.RequestRemoveElement += OnRemoveElement;
        }

        public void Reset()
        {
			// Only the subscription is removed here; the list model itself is left unchanged.
			if (_listModel != null)
	            _listModel.ObjectChanged -= RefreshChildren;

            ClearChildren();
            _listModel = null;
        }

        private void UnregisterEvents(ListElementViewModel moduleRowViewModel)
        {
            moduleRowViewModel.RequestCreateElement -= OnCreateElement;
            moduleRowViewModel.RequestRemoveElement -= OnRemoveElement;
        }

        public void UpdateCount(int count)
        {
            _core.UpdateListCount(_listModel, count);
        }

        #endregion Methods
    }
}
