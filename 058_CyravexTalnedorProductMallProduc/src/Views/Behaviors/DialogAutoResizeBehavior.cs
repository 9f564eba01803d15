/*
 * Attached behavior: once a window is set on an element through the Dialog property, that window
 * is resized to 90 percent of its owner's actual size and centered on the owner each time it
 * becomes visible.
 */
using System.Windows;

namespace Cyravex.Talnedor.Product.MallProductsConfigurator.Views.Behaviors
{
    public class DialogAutoResizeBehavior
    {
        private const double SizePercentage = 0.9;

        /// <summary>
        /// Setting a window only subscribes to its IsVisibleChanged event; setting null
        /// unsubscribes nothing.
        /// </summary>
        public static readonly DependencyProperty DialogProperty = DependencyProperty.RegisterAttached("Dialog", typeof(Window), typeof(DialogAutoResizeBehavior), new FrameworkPropertyMetadata(OnDialogPropertyChanged));

        private static void OnDialogPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = e.NewValue as Window;
            if (window != null)
            {
                var oldWindow = d.GetValue(DialogProperty) as Window;
                if (oldWindow != null)
                {
                    oldWindow.IsVisibleChanged -= OnIsVisibleChanged;
                }
                window.IsVisibleChanged += OnIsVisibleChanged;
            }
        }

        public static Window GetDialog(UIElement element)
        {
            return (Window)element.GetValue(DialogProperty);
        }

        public static void SetDialog(UIElement element, Window value)
        {
            element.SetValue(DialogProperty, value);
        }

        private static void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Acts only when the window becomes visible, not when it is hidden.
            if (sender is Window && (bool)e.NewValue)
            {
                Window window = sender as Window;
                Window mainWindow = window.Owner;

                // A window without an owner keeps its own size and position.
                if (mainWindow == null)
                {
                    return;
                }

                var height = (mainWindow.ActualHeight * SizePercentage);
                var width = (mainWindow.ActualWidth * SizePercentage);

                window.Height = height;
                window.Width = width;
                // Offsets by half the 10 percent margin: an owner at Left 100 with ActualWidth
                // 1000 gives Width 900 and Left 150, leaving 50 on each side.
                window.Left = mainWindow.Left + ((1 - SizePercentage) / 2) * mainWindow.ActualWidth;
                window.Top = mainWindow.Top + ((1 - SizePercentage) / 2) * mainWindow.ActualHeight;
            }
        }
    }
}
