/*
 * Serves as the base node of the device import tree, wrapping one Identifiable from a solution
 * graph. Refresh asks the subclass for its children through GetChildren, hooks each child's
 * PropertyChanged and refreshes it recursively, and finally takes the node's name from the item.
 * Selection runs both ways. Setting IsSelected pushes the value down to every descendant, and
 * child changes pull the parent's own flag up through OnChildChanged. Reset unhooks the children
 * before a rebuild or teardown.
 */
#region using

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Windows.Prism;
using JetBrains.Annotations;

#endregion

namespace Cyravex.SelectionTool.Program.Modules.DeviceImport.ViewModel
{
    [UsedImplicitly]
    public abstract class BaseViewModel : ViewModelBase
    {
        private ObservableCollection<BaseViewModel> _children;
        private bool _isSelected;
        private string _name;
        private string _sortName;

        protected BaseViewModel(ISolutionGraph solutionGraph, Identifiable item)
        {
            // Children starts out empty, so the IsSelected getter and Reset work even before the
            // first Refresh.
            Children = new ObservableCollection<BaseViewModel>();
            SolutionGraph = solutionGraph;
            Item = item;
        }

        public ObservableCollection<BaseViewModel> Children
        {
            get { return _children; }
            private set
            {
                if (Equals(value, _children))
                {
                    return;
                }
                _children = value;
                RaisePropertyChanged(() => Children);
                // IsSelected also depends on the children, so replacing the collection announces a
                // possible selection change as well.
                RaisePropertyChanged(() => IsSelected);
            }
        }

        public bool IsSelected
        {
            // A node reads as selected when its own flag is set or when any descendant is
            // selected, so a partly checked branch counts as selected.
            get { return _isSelected || Children.Any(child => child.IsSelected); }
            set
            {
                // The old effective value is captured before the children change. Set to false on
                // a node whose only selection is one child, it clears the child and the flag and
                // goes from true to false, so it raises; setting an unchanged value raises
                // nothing.
                bool wasSelected = IsSelected;
                foreach (BaseViewModel child in Children)
                {
                    child.IsSelected = value;
                }
                _isSelected = value;
                if (wasSelected == IsSelected)
                {
                    return;
                }
                RaisePropertyChanged(() => IsSelected);
            }
        }

        public Identifiable Item { get; set; }

        public string Name
        {
            get { return _name; }
            set
            {
                if (value == _name)
                {
                    return;
                }
                _name = value;
                RaisePropertyChanged(() => Name);
                RefreshSortName();
            }
        }

        protected ISolutionGraph SolutionGraph { get; set; }

        public string SortName
        {
            get { return _sortName; }
            set
            {
                if (value == _sortName)
                {
                    return;
                }
                _sortName = value;
                RaisePropertyChanged(() => SortName);
            }
        }

        /// <summary>
        /// SortName is built from this priority and the name; with 9 and the name "Pump" it becomes
        /// "9#####Pump".
        /// </summary>
        protected virtual int SortPriority => 9;

        /// <summary>
        /// Yields the nodes in pre-order: this node first, then each child's subtree in turn.
        /// </summary>
        public IEnumerable<BaseViewModel> GetAsFlatList()
        {
            yield return this;
            foreach (BaseViewModel child in Children.SelectMany(child => child.GetAsFlatList()))
            {
                yield return child;
            }
        }

        /// <summary>
        /// True only when this node and every descendant report selected; for a leaf it equals
        /// IsSelected.
        /// </summary>
        public bool IsFullSelected()
        {
            return IsSelected && Children.All(child => child.IsFullSelected());
        }

        /// <summary>
        /// Looks through descendants only, never this node, for a child whose Item equals the given
        /// one.
        /// </summary>
        public bool IsParent(Identifiable item)
        {
            return Children.Any(child => child.Item == item || child.IsParent(item));
        }

        /// <summary>
        /// Reacts to any child property change, not only IsSelected. It sets the own flag to
        /// whether any child is selected and raises only when the flag actually flips.
        /// </summary>
        private void OnChildChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Children.Any(child => child.IsSelected))
            {
                if (_isSelected)
                {
                    return;
                }
                _isSelected = true;
                RaisePropertyChanged(() => IsSelected);
            }
            else
            {
                if (!_isSelected)
                {
                    return;
                }
                _isSelected = false;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        public override void Refresh()
        {
            // Reset first detaches the old children's handlers, so the replaced nodes stop calling
            // back into this one.
            Reset();
            Children = new ObservableCollection<BaseViewModel>(GetChildren());
            foreach (BaseViewModel child in Children)
            {
                // The handler is attached before child.Refresh, so the child's Name change during
                // its own refresh already reaches OnChildChanged.
                child.PropertyChanged += OnChildChanged;
                child.Refresh();
            }
            // Item must be non-null here. Setting Name also rebuilds SortName.
            Name = Item.Name;
        }

        private void RefreshSortName()
        {
            SortName = SortPriority + "#####" + Name;
        }

        public override void Reset()
        {
            foreach (BaseViewModel child in Children)
            {
                child.PropertyChanged -= OnChildChanged;
                child.Reset();
            }
            base.Reset();
        }

        protected abstract IEnumerable<BaseViewModel> GetChildren();

        public void SelectItems(IEnumerable<Identifiable> items)
        {
            // The items are materialised once, and the same list is passed down, so the caller's
            // sequence is never enumerated again per node.
            var identifiables = items.ToList();
            if (identifiables.Contains(Item))
            {
                // Setting true cascades to every descendant, so a matching node selects its whole
                // subtree.
                IsSelected = true;
            }
            foreach (BaseViewModel child in Children)
            {
                child.SelectItems(identifiables);
            }
        }
    }
}
