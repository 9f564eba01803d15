/*
 * Attached properties that call a named public method on an owner object when a named event of an
 * element fires. When MethodOwner goes from null to a value, the element's Loaded event is hooked.
 * On load, the event named by SourceEvent is registered through RegistControlEvent, with
 * OnTargetEventFired as its handler. When that event fires, the owner and method name are read
 * from the element at that moment. The first public method with a matching name is then invoked
 * without arguments. Setting MethodOwner back to null unhooks Loaded.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Cyravex.Windows.Behaviors
{
    public class CallMethodBehavior
    {
        /// <summary>
        /// Set命令
        /// </summary>
        public static void SetSourceEvent(DependencyObject obj, string value)
        {
            obj.SetValue(SourceEventProperty, value);
        }

        /// <summary>
        /// Get命令
        /// </summary>
        public static string GetSourceEvent(DependencyObject obj)
        {
            return (string)obj.GetValue(SourceEventProperty);
        }

        /// <summary>
        /// Set命令
        /// </summary>
        public static void SetMethod(DependencyObject obj, string value)
        {
            obj.SetValue(MethodProperty, value);
        }

        /// <summary>
        /// get命令
        /// </summary>
        public static string GetMethod(DependencyObject obj)
        {
            return (string)obj.GetValue(MethodProperty);
        }


        /// <summary>
        /// set命令
        /// </summary>
        public static void SetMethodOwner(DependencyObject obj, object value)
        {
            obj.SetValue(MethodOwnerProperty, value);
        }

        /// <summary>
        /// get命令
        /// </summary>
        public static object GetMethodOwner(DependencyObject obj)
        {
            return obj.GetValue(MethodOwnerProperty);
        }

        private static void OnMethodOwnerChanged(DependencyObject depObject, DependencyPropertyChangedEventArgs args)
        {
            var frameworkElement = depObject as FrameworkElement;
            if (frameworkElement == null)
            {
                return;
            }

            var newValue = args.NewValue;
            var oldValue = args.OldValue;

            // Only a null-to-value change subscribes, so swapping one owner for another keeps a
            // single Loaded handler. The owner used is the one read when the event fires.
            if (newValue != null && oldValue == null)
            {
                frameworkElement.Loaded += OnFrameworkElementLoaded;
            }
            else if (newValue == null && oldValue != null)
            {
                frameworkElement.Loaded -= OnFrameworkElementLoaded;
            }
        }

        private static void OnTargetEventFired(object sender, EventArgs e)
        {
            var frameworkElement = sender as FrameworkElement;

            var dataContext = frameworkElement?.GetValue(MethodOwnerProperty);
            if (dataContext == null)
                return;

            var targetMethod = frameworkElement.GetValue(MethodProperty).ToString();
            if (string.IsNullOrEmpty(targetMethod))
                return;

            // GetMethods returns the public methods of the owner's runtime type, including
            // inherited and static ones.
            var methodInfos = dataContext.GetType().GetMethods();

            if (!methodInfos.Any()) return;

            // Overloads are not told apart: the first method whose name matches is taken, and
            // Invoke passes no arguments. If no name matches, nothing is called.
            var info = methodInfos.FirstOrDefault(item => item.Name == targetMethod);
            info?.Invoke(dataContext, null);
        }

        /// <summary>
        /// Runs on every load of the element, because the handler stays subscribed while
        /// MethodOwner is non-null.
        /// </summary>
        private static void OnFrameworkElementLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            var frameworkElement = sender as FrameworkElement;

            if (frameworkElement == null)
            {
                throw new ArgumentNullException(nameof(frameworkElement));
            }

            var sourceEvent = GetSourceEvent(frameworkElement);

            // An empty SourceEvent, the registered default, skips event registration.
            if (string.IsNullOrEmpty(sourceEvent))
                return;

            frameworkElement.RegistControlEvent(sourceEvent, new Action<object, EventArgs>(OnTargetEventFired), true);
        }

        /// <summary>
        /// Name of the element's event to hook. It is read only when the element loads, so later
        /// changes take effect on the next load.
        /// </summary>
        public static readonly DependencyProperty SourceEventProperty =
            DependencyProperty.RegisterAttached("SourceEvent", typeof(string), typeof(CallMethodBehavior),
                new PropertyMetadata(string.Empty));

        /// <summary>
        /// 附加方法属性
        /// </summary>
        public static readonly DependencyProperty MethodProperty =
            DependencyProperty.RegisterAttached("Method", typeof(string), typeof(CallMethodBehavior),
                new PropertyMetadata(string.Empty));

        /// <summary>
        /// 附加方法拥有者属性
        /// </summary>
        public static readonly DependencyProperty MethodOwnerProperty =
            DependencyProperty.RegisterAttached("MethodOwner", typeof(object), typeof(CallMethodBehavior),
                new PropertyMetadata(OnMethodOwnerChanged));
    }
}
