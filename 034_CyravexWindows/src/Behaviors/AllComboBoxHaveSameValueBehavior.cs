/*
 * Attached properties that disable a ComboBox when a ListBox is assigned to it and that ListBox's
 * first item is not the ComboBox's own DataContext. Setting CheckStateProperty runs the check at
 * once and hooks the ComboBox's Loaded event, so the check runs again when the control loads. The
 * ListBox is read from the second attached property only at check time, so the two properties can
 * be set in either order. Clearing the flag re-enables the ComboBox.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cyravex.Windows.Behaviors
{
    /// <summary>
    /// Behavior Klasse, die ComboBoxen deaktiviert, deren DataContext nicht der erste Eintrag der zugeordneten ListBox ist.
    /// </summary>
    public class AllComboBoxHaveSameValueBehavior
    {
        #region 附加依赖属性

        /// <summary beg="zh-cn">
        /// 标记ComboBox是否应用该逻辑
        /// </summary>
        public static readonly DependencyProperty CheckStatePropertyProperty = DependencyProperty.RegisterAttached(
            "CheckStateProperty", typeof(bool), typeof(AllComboBoxHaveSameValueBehavior),
            new FrameworkPropertyMetadata(false, OnPropertyFired));

        /// <summary>
        /// Get命令
        /// </summary>
        public static bool GetCheckStateProperty(DependencyObject obj)
        {
            // Objects without a set value return the registered default, false.
            return (bool)obj.GetValue(CheckStatePropertyProperty);
        }

        /// <summary>
        /// Set命令
        /// </summary>
        public static void SetCheckStateProperty(DependencyObject obj, bool value)
        {
            obj.SetValue(CheckStatePropertyProperty, value);
        }

        /// <summary>
        /// Runs on each change of CheckStateProperty and ignores targets that are not ComboBoxes.
        /// The Loaded handler is added here, so the same check also runs whenever the ComboBox is
        /// loaded.
        /// </summary>
        private static void OnPropertyFired(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var comboBox = d as ComboBox;
            if (comboBox == null) return;
            StateChanged(comboBox);
            comboBox.Loaded += OnLoaded;
        }

        private static void OnLoaded(object sender, RoutedEventArgs e)
        {
            StateChanged(sender as ComboBox);
        }

        private static void StateChanged(ComboBox comboBox)
        {
            if (comboBox == null) return;

            // With the flag true this branch can only disable the ComboBox, never re-enable it;
            // with the flag false the ComboBox is always enabled.
            if ((bool)comboBox.GetValue(CheckStatePropertyProperty))
            {
                var listBox = comboBox.GetValue(ListBoxProperty) as ListBox;

                // Both sides are typed object, so this is a reference comparison. Example: items
                // [A, B] with DataContext B disables the ComboBox, while DataContext A leaves
                // IsEnabled unchanged. A missing or empty ListBox changes nothing.
                if (listBox != null && listBox.Items.Count > 0 && listBox.Items[0] != comboBox.DataContext)
                    comboBox.IsEnabled = false;
            }
            else
            {
                comboBox.IsEnabled = true;
            }
        }


        #endregion


        #region 依赖属性


        /// <summary>
        /// 一个ComboBox视图列表，通过这个列表我们将判断其它ComboBox是否禁用
        /// </summary>
        public static readonly DependencyProperty ListBoxProperty = DependencyProperty.RegisterAttached(
            "ListBoxProperty", typeof(ListBox), typeof(AllComboBoxHaveSameValueBehavior),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Get命令
        /// </summary>
        public static ListBox GetListBoxProperty(DependencyObject obj)
        {
            // Returns null when no ListBox was attached, which is the registered default.
            return (ListBox)obj.GetValue(ListBoxProperty);
        }

        /// <summary>
        /// Set命令
        /// </summary>
        public static void SetListBoxProperty(DependencyObject obj, ListBox value)
        {
            obj.SetValue(ListBoxProperty, value);
        }

        #endregion
    }
}
