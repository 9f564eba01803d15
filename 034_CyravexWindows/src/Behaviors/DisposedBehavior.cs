/*
 * Attached property that disposes an element's DataContext when the element unloads. Setting the
 * property on an element whose DataContext is already non-null subscribes to Unloaded. The handler
 * removes itself first and then disposes the DataContext if it implements IDisposable. Each
 * subscription therefore disposes at most once.
 */
using System;
using System.Windows;

namespace Cyravex.Windows.Behaviors
{
    /// <summary>
    /// Behavior zur Freigabe von UI-Context nutzbar für UserControl's und Window's.
    /// </summary>
    public class DisposedBehavior
    {
        private static void OnDataContextPropertyChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var frameworkElement = d as FrameworkElement;
            // The attached value itself is not used here; the check is on DataContext, and an
            // element without one is not hooked by this change.
            if (frameworkElement?.DataContext == null) return;
            frameworkElement.Unloaded += OnUnloadElement;
        }

        private static void OnUnloadElement(object sender, RoutedEventArgs e)
        {
            var frameworkElement = sender as FrameworkElement;
            if (frameworkElement == null) return;

            // Unsubscribing before Dispose means a later reload does not dispose again unless the
            // property changes anew.
            frameworkElement.Unloaded -= OnUnloadElement;
            (frameworkElement.DataContext as IDisposable)?.Dispose();
        }


        /// <summary>
        /// 某个依赖于DisposableContext的属性
        /// </summary>
        public static readonly DependencyProperty DisposableContextProperty =
            DependencyProperty.RegisterAttached("DisposableContext", typeof(IDisposable), typeof(DisposedBehavior),
                new PropertyMetadata(null, OnDataContextPropertyChanged));

        /// <summary>
        /// set命令
        /// </summary>
        public static void SetDisposableContext(DependencyObject obj, IDisposable value)
        {
            obj.SetValue(DisposableContextProperty, value);
        }

        /// <summary>
        /// get命令
        /// </summary>
        public static IDisposable GetDisposableContext(DependencyObject obj)
        {
            return (IDisposable)obj.GetValue(DisposableContextProperty);
        }


    }
}
