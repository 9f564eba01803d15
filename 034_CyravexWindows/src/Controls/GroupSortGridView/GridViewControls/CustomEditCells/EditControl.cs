/*
 * Base class for custom grid edit cells: subclasses supply the editing flag, bound property name
 * and value, and fill the protected row item and adorner fields. UpdateListViewItem writes an
 * edited value back into the row's data object through reflection.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Documents;
using System.Xaml;

namespace Cyravex.Windows.Controls.GroupSortGridView.GridViewControls.CustomEditCells {
    public abstract class EditControl : Control {

        #region "Properties"
        protected ListViewItem _listViewItem = null;
        protected bool _isDropDownOpen = false;
        protected EditControlAdorner _adorner = null;

        public abstract bool IsEditing { get; set; }
        public abstract string DisplayMemberBindingName { get; set; }
        public abstract object Value { get; set; }

        /// <summary>
        /// True only when a row item has been set and that row is selected; false while
        /// _listViewItem is still null.
        /// </summary>
        protected bool IsParentSelected {
            get {
                return _listViewItem != null &&
                       _listViewItem.IsSelected;
            }
        }

        public EditControlAdorner Adorner {
            get { return _adorner; }
        }
        #endregion


        protected EditControl()
        {
        }


        /// <summary>
        /// Matches property names to DisplayMemberBindingName ignoring case, so "Price" matches
        /// "price"; each match receives newValue, and no match leaves the data unchanged.
        /// _listViewItem and its Content must be non-null.
        /// </summary>
        protected void UpdateListViewItem(object newValue) {
            // Find corresponding DataField
            foreach (var propertyInfo in from propertyInfo in _listViewItem.Content.GetType().GetProperties()
                               where propertyInfo.Name.ToLower() == this.DisplayMemberBindingName.ToLower()
                               select propertyInfo) {
                propertyInfo.SetValue(_listViewItem.Content, newValue, null);
            }
        }

        protected DependencyObject GetDependencyObjectFromVisualTree(DependencyObject startObject, Type type) {
            //Walk up the element tree to the DependencyObject of the apropriate type.
            DependencyObject parent = startObject;
            // The check starts with startObject itself, so it is returned when it already has the
            // type; null comes back once the root passes without a match.
            while (parent != null) {
                if (type.IsInstanceOfType(parent)) {
                    break;
                }
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent;
        }
    }
}
