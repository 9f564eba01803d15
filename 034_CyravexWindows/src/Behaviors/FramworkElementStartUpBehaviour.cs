/*
 * Attached StartUpHeight and StartUpWidth give a FrameworkElement a fixed size only until it first
 * loads. Setting either value writes it to Height or Width at once and hooks Loaded. The Loaded
 * handler then sets that dimension back to NaN, so layout sizes the element automatically, and
 * unhooks itself. For example, StartUpWidth=400 holds Width at 400 until the element is loaded and
 * then releases it.
 */
using System;
using System.Windows;

namespace Cyravex.Windows.Behaviors
{
    /// <summary>
    /// 起動時だけ指定した縦横サイズで表示する振舞い
    /// </summary>
    public static class FramworkElementStartUpBehaviour
    {
        /// <summary>
        /// The default is double.Epsilon, and the changed callback runs only when a set value
        /// differs from it, so an element without the attribute is never resized.
        /// </summary>
        public static readonly DependencyProperty StartUpHeightProperty =
            DependencyProperty.RegisterAttached("StartUpHeight", typeof(double), typeof(FramworkElementStartUpBehaviour),
                                                new FrameworkPropertyMetadata(double.Epsilon, StartUpHeightFired));

        public static readonly DependencyProperty StartUpWidthProperty =
            DependencyProperty.RegisterAttached("StartUpWidth", typeof(double), typeof(FramworkElementStartUpBehaviour),
                                                new FrameworkPropertyMetadata(double.Epsilon, StartUpWidthFired));

        public static double GetStartUpHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(StartUpHeightProperty);
        }

        public static void SetStartUpHeight(DependencyObject obj, double value)
        {
            obj.SetValue(StartUpHeightProperty, value);
        }

        public static double GetStartUpWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(StartUpWidthProperty);
        }

        public static void SetStartUpWidth(DependencyObject obj, double value)
        {
            obj.SetValue(StartUpWidthProperty, value);
        }

        /// <summary>
        /// Targets that are not a FrameworkElement are ignored. The new value is applied before
        /// Loaded is hooked, so the layout that runs before Loaded already uses it.
        /// </summary>
        private static void StartUpHeightFired(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var control = target as FrameworkElement;
            if (control == null)
                return;

            var newValue = (double)e.NewValue;
            control.Height = newValue;
            control.Loaded += OnLoadedByStartUpHeight;
        }

        private static void StartUpWidthFired(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var control = target as FrameworkElement;
            if (control == null)
                return;

            var newValue = (double)e.NewValue;
            control.Width = newValue;
            control.Loaded += OnLoadedByStartUpWidth;
        }

        private static void OnLoadedByStartUpHeight(object sender, RoutedEventArgs e)
        {
            var control = sender as FrameworkElement;
            if (control == null)
                return;

            // NaN is WPF's automatic value for Height, so from here the element's height follows
            // its content and container.
            control.Height = Double.NaN;

            //ロードした後当振舞いを解除する
            control.Loaded -= OnLoadedByStartUpHeight;
        }

        private static void OnLoadedByStartUpWidth(object sender, RoutedEventArgs e)
        {
            var control = sender as FrameworkElement;
            if (control == null)
                return;

            control.Width = Double.NaN;

            //ロードした後当振舞いを解除する
            control.Loaded -= OnLoadedByStartUpWidth;
        }
    }
}
