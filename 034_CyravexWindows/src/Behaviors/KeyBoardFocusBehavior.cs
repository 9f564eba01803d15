/*
 * Moves keyboard focus in response to loading and clicking. Setting On makes the element focus the
 * On element each time it loads. Setting ClickOn makes a left mouse press on the element focus the
 * element itself, unless the pressed element's Name equals the ClickOnException string. Its two
 * static fields are shared by every element that uses the behavior.
 */
using System.Windows;
using System.Windows.Input;

namespace Cyravex.Windows.Behaviors
{
    public class KeyBoardFocusBehavior
    {
        public static readonly DependencyProperty OnProperty = DependencyProperty.RegisterAttached(
            "On", typeof(FrameworkElement), typeof(KeyBoardFocusBehavior), new PropertyMetadata(OnFired));

        public static readonly DependencyProperty ClickOnProperty = DependencyProperty.RegisterAttached(
            "ClickOn", typeof(FrameworkElement), typeof(KeyBoardFocusBehavior),
            new PropertyMetadata(ClickOnFired));

        public static readonly DependencyProperty ClickOnExceptionProperty = DependencyProperty.RegisterAttached(
            "ClickOnException", typeof(string), typeof(KeyBoardFocusBehavior),
            new PropertyMetadata(ClickOnExceptionFired));

        /// <summary>
        /// Holds the On value read when ClickOn was last set on any element.
        /// </summary>
        private static FrameworkElement _target;
        /// <summary>
        /// The last ClickOnException set on any element; the click check compares against this for
        /// all elements.
        /// </summary>
        private static string _clickOnException;

        public static FrameworkElement GetClickOn(DependencyObject obj)
        {
            return (FrameworkElement)obj.GetValue(ClickOnProperty);
        }

        public static string GetClickOnException(DependencyObject obj)
        {
            return (string)obj.GetValue(ClickOnExceptionProperty);
        }

        public static FrameworkElement GetOn(DependencyObject obj)
        {
            return (FrameworkElement)obj.GetValue(OnProperty);
        }

        public static void SetClickOn(DependencyObject obj, FrameworkElement value)
        {
            obj.SetValue(ClickOnProperty, value);
        }

        public static void SetClickOnException(DependencyObject obj, string value)
        {
            obj.SetValue(ClickOnExceptionProperty, value);
        }

        public static void SetOn(DependencyObject obj, FrameworkElement value)
        {
            obj.SetValue(OnProperty, value);
        }

        private static void ClickOnExceptionFired(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            _clickOnException = (string)e.NewValue;
        }

        private static void ClickOnFired(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var element = (FrameworkElement)dependencyObject;

            // On is read at this moment, so On must be set before ClickOn; if On is still null, no
            // click handler is added. The ClickOn value itself is not read.
            _target = GetOn(element);
            if (_target == null)
                return;

            element.PreviewMouseLeftButtonDown += OnFrameworkElementPreviewMouseLeftButtonDown;
        }

        private static void OnFired(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var element = (FrameworkElement)dependencyObject;
            var target = GetOn(element);
            if (target == null)
                return;

            // Runs on every Loaded, so the target is focused again after each reload.
            element.Loaded += (s, e) => System.Windows.Input.Keyboard.Focus(target);
        }

        private static void OnFrameworkElementPreviewMouseLeftButtonDown(object sender,
            MouseButtonEventArgs e)
        {
            var fe = e.OriginalSource as FrameworkElement;
            // Only an element whose Name exactly equals a non-empty exception string stops the
            // focus change; the press itself still proceeds.
            if (fe != null && !string.IsNullOrEmpty(_clickOnException) && fe.Name == _clickOnException)
                return;

            System.Windows.Input.Keyboard.Focus(sender as IInputElement ?? _target);
        }
    }
}
