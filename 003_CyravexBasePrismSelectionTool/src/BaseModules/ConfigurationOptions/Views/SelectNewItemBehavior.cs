using System.Windows;
using System.Windows.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions.Views
{
    /// <summary>
    /// Behavior to select/focus a new item in a text box when selected in list box.
    /// </summary>
    public class SelectNewItemBehavior
    {
        /// <summary>
        /// The attached property is set on a TextBox and holds the ListBox to watch. Whenever that
        /// list changes its selection, the text box gets focus and all its text is selected.
        /// </summary>
        public static readonly DependencyProperty
            SelectOnNewItemProperty =
                DependencyProperty.RegisterAttached("SelectOnNewItem",
                                                    typeof(ListBox),
                                                    typeof(SelectNewItemBehavior),
                                                    new PropertyMetadata(null, OnSelectOnNewItemPropertyChanged));

        /// <summary>
        /// Getter for <see cref="SelectOnNewItemProperty"/>
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static ListBox GetSelectOnNewItem(DependencyObject obj)
        {
            return (ListBox)obj.GetValue(SelectOnNewItemProperty);
        }

        /// <summary>
        /// Setter for <see cref="SelectOnNewItemProperty"/>
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetSelectOnNewItem(DependencyObject obj, ListBox value)
        {
            obj.SetValue(SelectOnNewItemProperty, value);
        }

        /// <summary>
        /// Attaches a selection changed handler to the list box.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="args"></param>
        private static void OnSelectOnNewItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var textBox = d as TextBox;

            // Only a TextBox target is acted on. On any other element the property is stored but
            // has no effect.
            if (textBox == null)
            {
                return;
            }

            if (args.NewValue != null)
            {
                var listBox = args.NewValue as ListBox;

                if (listBox == null)
                {
                    return;
                }

                // The handler is only ever added. Setting the property again attaches another
                // handler, and the old list box keeps its handler too.
                listBox.SelectionChanged += (sender, arg) => OnListboxSelectionChanged(textBox);
            }
        }

        /// <summary>
        /// Event of the list box's selection changed.
        /// </summary>
        /// <param name="textBox"></param>
        private static void OnListboxSelectionChanged(TextBox textBox)
        {
            if (textBox == null)
            {
                return;
            }

            textBox.Focus();
            textBox.SelectAll();
        }
    }
}
