/*
 * Base adorner for edit-cell drop-downs: holds the values to offer, exposes drop-down state that
 * subclasses set, and stores a visibility flag for layout.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Cyravex.Windows.Controls.GroupSortGridView.GridViewControls.CustomEditCells {
    public abstract class EditControlAdorner : Adorner
    {
        protected bool _isDropDownOpen;
        protected IEnumerable valueList;
        protected bool _isVisible;

        public virtual IEnumerable ValueList
        {
            get
            {
                return valueList;
            }
            set
            {
                // References are compared, so a different collection with equal items still
                // replaces the stored one.
                if (valueList != value)
                {
                    valueList = value;
                }
            }
        }

        public bool IsDropDownOpen
        {
            get { return _isDropDownOpen; }
        }

        public EditControlAdorner(UIElement adornedElement):base(adornedElement)
        {
        }

        public void UpdateVisibilty(bool isVisislbe)
        {
            _isVisible = isVisislbe;
            // Invalidating measure makes the next layout pass run with the new _isVisible value.
            this.InvalidateMeasure();
        }
    }
}
