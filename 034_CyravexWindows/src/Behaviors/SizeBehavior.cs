/*
 * Attached property that reports an element's rendered size as a Tuple whose first item is the
 * height and second the width. Setting it to any non-null tuple subscribes to Loaded. Each Loaded
 * then subscribes SizeChanged and Unloaded and writes the current size at once. Unloaded removes
 * both of those, so the next Loaded adds them again. The property is both the switch and the
 * output, so its starting value must be non-null for any size to be reported.
 */
using System;
using System.Windows;

namespace Cyravex.Windows.Behaviors
{
    public class SizeBehavior
    {
        public static readonly DependencyProperty RenderSizeProperty =
            DependencyProperty.RegisterAttached (
                "RenderSize",
                typeof (Tuple <double, double>),
                typeof (SizeBehavior),
                new PropertyMetadata (
                    OnRenderSizeFired
                    )
                );

        public static Tuple <double, double> GetRenderSize (DependencyObject obj)
            {
                return (Tuple <double, double>) obj.GetValue (RenderSizeProperty);
            }

        private static void OnFrameworkElementSizeChanged (object sender, SizeChangedEventArgs args)
            {
                var sourceElement = sender as FrameworkElement;


                if ( sourceElement == null )
                    {
                        return;
                    }


                // Example: an element 200 wide and 50 high yields (50, 200). Each write replaces
                // one non-null tuple with another, so OnRenderSizeFired matches neither branch and
                // the subscriptions stay as they are.
                SetRenderSize (
                    sourceElement,
                    new Tuple <double, double> (
                        sourceElement.RenderSize.Height,
                        sourceElement.RenderSize.Width
                        )
                    );
            }

        private static void OnRenderSizeFired (DependencyObject dObject, DependencyPropertyChangedEventArgs args)
            {
                var frameworkElement = dObject as FrameworkElement;


                if ( frameworkElement == null )
                    {
                        return;
                    }


                var newValue = args.NewValue;
                var oldValue = args.OldValue;


                // Only null changes alter the Loaded subscription. Setting null removes it but
                // leaves SizeChanged and Unloaded attached until the next Unloaded.
                if ( ( newValue != null ) && ( oldValue == null ) )
                    {
                        frameworkElement.Loaded += OnFrameworkElementLoaded;
                    }
                else if ( ( newValue == null ) && ( oldValue != null ) )
                    {
                        frameworkElement.Loaded -= OnFrameworkElementLoaded;
                    }
            }

        private static void OnFrameworkElementLoaded (object sender, RoutedEventArgs e)
            {
                RegistEvents (( FrameworkElement ) sender);
            }

        private static void OnFrameworkElementUnloaded (object sender, RoutedEventArgs e)
            {
                UnregistEvents (( FrameworkElement ) sender);
            }

        private static void RegistEvents (FrameworkElement frameworkElement)
            {
                if ( frameworkElement == null )
                    {
                        throw new ArgumentNullException (nameof (frameworkElement));
                    }


                frameworkElement.SizeChanged += OnFrameworkElementSizeChanged;
                frameworkElement.Unloaded += OnFrameworkElementUnloaded;
                // The handler reads only the sender, so null arguments are accepted here, and the
                // size is written as soon as the element loads.
                OnFrameworkElementSizeChanged (
                    frameworkElement,
                    null
                    );
            }

        public static void SetRenderSize (DependencyObject obj, Tuple <double, double> value)
            {
                obj.SetValue (
                    RenderSizeProperty,
                    value
                    );
            }

        private static void UnregistEvents (FrameworkElement frameworkElement)
            {
                if ( frameworkElement == null )
                    {
                        throw new ArgumentNullException (nameof (frameworkElement));
                    }


                frameworkElement.SizeChanged -= OnFrameworkElementSizeChanged;
                frameworkElement.Unloaded -= OnFrameworkElementUnloaded;
            }
    }
}
