/*
 * The abstract base node of the order list selector tree. Children are built lazily from
 * GetChildren on first access and watched, so any property change in a child makes the parent
 * raise IsSelected again. A node counts as selected when it was selected locally or when its item
 * is already marked for order. Setting IsSelected first lets the subclass write the value into the
 * business model and then notifies the whole subtree. SortName combines a numeric priority with
 * the name.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Windows.Prism;
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.ViewModel.Selector
{
    internal abstract class OrderListSelectorItemViewModel : ViewModelBase
    {
#pragma warning disable 1591 // Suppress missing xmldoc in ReSharper

        #region Constructors & Destructors
        protected OrderListSelectorItemViewModel(Identifiable item, OrderListModel orderListModel)
        {
            Item = item;
            OrderListModel = orderListModel;
        }
        #endregion Constructors & Destructors

        #region Properties
        public ObservableCollection<OrderListSelectorItemViewModel> Children
        {
            get
            {
                // The collection is created once and GetChildren is not called again, so later
                // changes to the underlying graph are not reflected.
                if (_children != null)
                    return _children;
                _children = new ObservableCollection<OrderListSelectorItemViewModel>(GetChildren());
                foreach (var child in _children)
                    child.PropertyChanged += OnChildChanged;
                return _children;
            }
        }
        /// <summary>
        /// Gets a value indicating whether the item has any children
        /// </summary>
        public bool HasChildren => Children.Count > 0 || ArticleCount > 0;

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                if (_isExpanded == value)
                    return;
                _isExpanded = value;
                RaisePropertyChanged(() => IsExpanded);
            }
        }

        /// <summary>
        /// For example, a device (priority 2) named Pump gives "2#####Pump", so sorting by this
        /// string places devices first, then projects (3), then the default 9.
        /// </summary>
        public string SortName => SortPriority + "#####" + Name;
        protected virtual int SortPriority => 9;
        public bool IsSelected
        {
            // An item already marked for order shows as selected even when the local flag is
            // false.
            get => _isSelected || IsOrder;
            set {
                // Called before the equality check, so a repeated value still reaches the subclass
                // and can still update the model.
                OnSelectionChanged(value);
                if (_isSelected == value) return;
                _isSelected = value;
                // The flat list starts with this node, so it notifies itself and every descendant,
                // and bindings read the getter again.
                foreach (var child in GetAsFlatList())
                    child.RaisePropertyChanged(() => IsSelected);
            }
        }
        protected Identifiable Item { get; private set; }
        #endregion Properties

        #region Methods

        #region Public Methods

        public override void Dispose()
        {
            // Reading Children here builds the children if they were never accessed.
            foreach (var child in Children)
            {
                child.PropertyChanged -= OnChildChanged;
                child.Dispose();
            }
            base.Dispose();
        }

        public virtual string Name => Item.Name;

        protected OrderListModel OrderListModel { get; private set; }
        #endregion Public Methods

        #region Internal Methods

        /// <summary>
        /// Depth-first, parent before children: this node, then each child's flat list in
        /// collection order.
        /// </summary>
        public IEnumerable<OrderListSelectorItemViewModel> GetAsFlatList()
        {
            yield return this;
            foreach (var orderListSelectorItemViewModel in Children.SelectMany(child => child.GetAsFlatList()))
            {
                yield return orderListSelectorItemViewModel;
            }
        }
        #endregion Internal Methods

        #region Protected Methods

        protected abstract IEnumerable<OrderListSelectorItemViewModel> GetChildren();

        protected abstract void OnSelectionChanged(bool value);
        #endregion Protected Methods

        #region Private Methods

        private void OnChildChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(() => IsSelected);
        }
        #endregion Private Methods

        #endregion Methods

        #region Fields
        private bool _isExpanded;
        private ObservableCollection<OrderListSelectorItemViewModel> _children;
        private bool _isSelected;
        public abstract int ArticleCount { get; }
        public abstract bool IsOrder { get; }
        #endregion Fields

#pragma warning restore 1591 // Suppress missing xmldoc in ReSharper
    }
}
