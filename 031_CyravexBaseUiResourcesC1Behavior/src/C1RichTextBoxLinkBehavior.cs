/*
 * Lets XAML opt a C1RichTextBox into opening clicked hyperlinks externally through the
 * OpenLinkInBrowser attached property. Any change to the property's value subscribes OnLinkClicked
 * to the box's RequestNavigate event, whatever the new value is. The handler then passes the
 * link's absolute URI to Process.Start, which asks the operating system to open it.
 */
using System.Diagnostics;
using System.Windows;
using C1.WPF.RichTextBox;

namespace Cyravex.Base.UiResources.C1.Behaviors
{
    public class C1RichTextBoxLinkBehavior
    {
        public static readonly DependencyProperty OpenLinkInBrowserProperty =
            DependencyProperty.RegisterAttached("OpenLinkInBrowser", typeof( bool ), typeof( C1RichTextBoxLinkBehavior ), new PropertyMetadata(OnLinkClickedFired));

        public static bool GetOpenLinkInBrowser(DependencyObject dependencyObject)
        {
            return (bool)dependencyObject.GetValue(OpenLinkInBrowserProperty);
        }

        /// <summary>
        /// Senders that are not a C1RichTextBox are ignored, so only navigation raised by the rich
        /// text box itself starts a process.
        /// </summary>
        private static void OnLinkClicked(object sender, RequestNavigateEventArgs e)
        {
            if (!(sender is C1RichTextBox))
            {
                return;
            }
            Process.Start(e.Hyperlink.NavigateUri.AbsoluteUri);
        }

        /// <summary>
        /// Elements that are not a C1RichTextBox are skipped without error, so setting the property
        /// elsewhere has no effect.
        /// </summary>
        private static void OnLinkClickedFired(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1RichTextBox richTextBox = d as C1RichTextBox;

            if (richTextBox == null)
            {
                return;
            }

            richTextBox.RequestNavigate += OnLinkClicked;
        }

        public static void SetOpenLinkInBrowser(DependencyObject obj, bool value)
        {
            obj.SetValue(OpenLinkInBrowserProperty, value);
        }
    }
}
