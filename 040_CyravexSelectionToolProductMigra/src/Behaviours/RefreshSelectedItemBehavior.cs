using System.Windows;
using System.Windows.Controls;
using Cyravex.Windows.Controls.ComboBoxs;

namespace Cyravex.SelectionTool.Product.MigrationWizard.Behaviours
{
    /// <summary>
    /// As a result changing the itemsource of the combo box will not update the selection after selecting a new item over keyboard or mouse 
    /// therefore we have to force an update on drops
    /// forcing an update after selecting an item through mouse or keyboard will lead to an exception
    /// </summary>
    public class RefreshSelectedItemBehavior
    {
        /// <summary>
        /// The property defaults to false. Any change of value triggers the refresh, not just a
        /// change to true.
        /// </summary>
        public static readonly DependencyProperty ShouldUpdate = DependencyProperty.RegisterAttached(
            "ShouldUpdate", typeof(bool),
            typeof(RefreshSelectedItemBehavior),
            new UIPropertyMetadata(false, OnShouldUpdateChanged));


        public static bool GetShouldUpdate(DependencyObject obj, HeaderComboBox value)
        {
            return (bool)obj.GetValue(ShouldUpdate);
        }

        /// <summary>
        /// This ignores elements that are not a HeaderComboBox.
        /// </summary>
        private static void OnShouldUpdateChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            var comboBox = depObj as HeaderComboBox;
            if (comboBox == null)
            {
                return;
            }
            var selection = comboBox.DataContext;
            // Reassigning the same DataContext raises no change. Clearing it first forces every
            // binding, including the selected item, to be re-evaluated against the current items
            // source.
            comboBox.DataContext = null;
            comboBox.DataContext = selection;
        }

        public static void SetShouldUpdate(DependencyObject obj, bool value)
        {
            obj.SetValue(ShouldUpdate, value);
        }
    }
}
