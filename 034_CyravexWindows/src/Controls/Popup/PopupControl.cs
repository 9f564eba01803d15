/*
 * A content control that carries three attached properties (a close command, a header string and a
 * close button visibility), each readable and writable on any element through its static Get and
 * Set pair.
 */
using System.Windows;
using System.Windows.Input;

namespace Cyravex.Windows.Controls.Popup
{
    public class PopupControl : System.Windows.Controls.ContentControl
    {
        public static readonly DependencyProperty PopupCloseCommandProperty;

        public static readonly DependencyProperty PopupHeaderProperty;
        public static readonly DependencyProperty CloseButtonVisibilityProperty;

        static PopupControl()
        {
            // These are registered as attached rather than plain properties, so they can be set on
            // elements other than a PopupControl; the defaults are null, an empty string and
            // Visible.
            PopupCloseCommandProperty = DependencyProperty.RegisterAttached("PopupCloseCommand", typeof (ICommand),
                typeof (PopupControl), new PropertyMetadata((object) null));
            PopupHeaderProperty = DependencyProperty.RegisterAttached("PopupHeader", typeof(string),
                typeof(PopupControl), new PropertyMetadata(string.Empty));
            CloseButtonVisibilityProperty = DependencyProperty.RegisterAttached("CloseButtonVisibility",
                typeof (Visibility), typeof (PopupControl), new PropertyMetadata(Visibility.Visible));
            // Overriding the default style key makes the themed style keyed by PopupControl apply
            // instead of the ContentControl style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof (PopupControl),
                new FrameworkPropertyMetadata(typeof (PopupControl)));
        }

        /// <summary>
        /// The cast holds because registration restricts the stored value to ICommand or null.
        /// </summary>
        public static ICommand GetPopupCloseCommand(DependencyObject obj)
        {
            return (ICommand) obj.GetValue(PopupCloseCommandProperty);
        }

        public static string GetPopupHeader(DependencyObject obj)
        {
            return (string) obj.GetValue(PopupHeaderProperty);
        }

        public static Visibility GetCloseButtonVisibility(DependencyObject obj)
        {
            return (Visibility) obj.GetValue(CloseButtonVisibilityProperty);
        }

        public static void SetPopupCloseCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(PopupCloseCommandProperty, value);
        }

        public static void SetPopupHeader(DependencyObject obj, string value)
        {
            obj.SetValue(PopupHeaderProperty, value);
        }

        public static void SetCloseButtonVisibility(DependencyObject obj, Visibility value)
        {
            obj.SetValue(CloseButtonVisibilityProperty, value);
        }
    }
}
