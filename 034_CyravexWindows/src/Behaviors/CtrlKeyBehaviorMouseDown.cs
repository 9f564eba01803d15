/*
 * Binds commands to modifier-key clicks and modifier key presses through attached properties, like
 * the button-up variant, except every click command fires from PreviewMouseLeftButtonDown. The
 * command therefore runs as the button goes down, before the element's own bubbling
 * MouseLeftButtonDown handling. Attaching a command subscribes a static handler, and detaching it
 * unsubscribes. Each handler checks Keyboard.Modifiers, reads its command from the sender, and
 * calls Execute after CanExecute. The key commands use the tunneling key events and receive an
 * empty array. A boolean property adds a handler that marks Ctrl-only presses handled, on the same
 * event the ctrl-click command uses.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Cyravex.Windows.Behaviors
{
    public class CtrlKeyBehaviorMouseDown
    {
        /// <summary>
        /// The registered names repeat those of the button-up class. RegisterAttached accepts this
        /// because the owner type differs, so XAML must pick the class explicitly.
        /// </summary>
        public static readonly DependencyProperty CtrlAndClickCommandProperty =
        DependencyProperty.RegisterAttached("CtrlAndClickCommand", typeof(ICommand),
                          typeof(CtrlKeyBehaviorMouseDown), new PropertyMetadata(CtrlAndClickCommandFired));

        /// <summary>
        /// Parameter read by all three click handlers. Without a change callback, it only matters
        /// once a click command is set.
        /// </summary>
        public static readonly DependencyProperty CtrlAndClickCommandParameterProperty =
            DependencyProperty.RegisterAttached("CtrlAndClickCommandParameter", typeof(object),
                                                typeof(CtrlKeyBehaviorMouseDown));


        /// <summary>
        /// Key-down command, honoured when exactly Ctrl or exactly Shift is held.
        /// </summary>
        public static readonly DependencyProperty CtrlDownCommandProperty =
            DependencyProperty.RegisterAttached("CtrlDownCommand", typeof(ICommand),
                                                typeof(CtrlKeyBehaviorMouseDown), new PropertyMetadata(CtrlDownCommandFired));

        /// <summary>
        /// Key-up command, honoured when the remaining modifiers are not exactly Ctrl or exactly
        /// Shift.
        /// </summary>
        public static readonly DependencyProperty CtrlUpCommandProperty =
            DependencyProperty.RegisterAttached("CtrlUpCommand", typeof(ICommand),
                                                typeof(CtrlKeyBehaviorMouseDown), new PropertyMetadata(CtrlUpCommandFired));

        /// <summary>
        /// No-modifier click command, which also runs for combinations such as Ctrl+Shift or Alt.
        /// </summary>
        public static readonly DependencyProperty NoKeyAndClickCommandProperty =
            DependencyProperty.RegisterAttached("NoKeyAndClickCommand", typeof(ICommand),
                                                typeof(CtrlKeyBehaviorMouseDown), new PropertyMetadata(NoKeyAndClickCommandFired));

        /// <summary>
        /// Boolean whose change callback attaches the press suppressor. Its value is not consulted
        /// anywhere.
        /// </summary>
        public static readonly DependencyProperty CtrlAndClickProperty =
            DependencyProperty.RegisterAttached("CtrlAndClickProperty", typeof(bool), typeof(CtrlKeyBehaviorMouseDown),
                new PropertyMetadata(CtrlAndSelectFired));
        public static readonly DependencyProperty ShiftAndClickCommandProperty =
            DependencyProperty.RegisterAttached("ShiftAndClickCommand", typeof(ICommand),
                                                typeof(CtrlKeyBehaviorMouseDown), new PropertyMetadata(ShiftAndClickCommandFired));

        /// <summary>
        /// A handler is attached on the first non-null command and removed when the property
        /// returns to null. A non-null-to-non-null change leaves the existing subscription in
        /// place.
        /// </summary>
        private static void CtrlAndClickCommandFired(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var button = target as UIElement;
            if (button == null)
                return;

            if (e.NewValue != null && e.OldValue == null)
                button.PreviewMouseLeftButtonDown += OnCtrlAndClick;
            else if (e.NewValue == null && e.OldValue != null)
                button.PreviewMouseLeftButtonDown -= OnCtrlAndClick;
        }

        /// <summary>
        /// Every change adds the suppressor again, including a change to false. No code in this
        /// class detaches it.
        /// </summary>
        public static void CtrlAndSelectFired(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as UIElement;
            if (control == null)
                return;

            control.PreviewMouseLeftButtonDown += control_PreviewMouseLeftButtonDown;
        }

        /// <summary>
        /// Handled is set only when Modifiers equals Control exactly. Handlers later on the press
        /// route that do not request handled events then ignore the press.
        /// </summary>
        private static void control_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (System.Windows.Input.Keyboard.Modifiers == ModifierKeys.Control)
                e.Handled = true;
        }


        /// <summary>
        /// Hooks PreviewKeyDown, which tunnels, so keys pressed on focused children also arrive
        /// here.
        /// </summary>
        private static void CtrlDownCommandFired(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var window = target as UIElement;
            if (window == null)
                return;

            if (e.NewValue != null && e.OldValue == null)
                window.PreviewKeyDown += OnCtrlDown;
            else if (e.NewValue == null && e.OldValue != null)
                window.PreviewKeyDown -= OnCtrlDown;
        }

        /// <summary>
        /// Hooks PreviewKeyUp on the same terms as the key-down wiring.
        /// </summary>
        private static void CtrlUpCommandFired(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var window = target as UIElement;
            if (window == null)
                return;

            if (e.NewValue != null && e.OldValue == null)
                window.PreviewKeyUp += OnCtrlUp;
            else if (e.NewValue == null && e.OldValue != null)
                window.PreviewKeyUp -= OnCtrlUp;
        }

        private static void NoKeyAndClickCommandFired(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var button = target as UIElement;
            if (button == null)
                return;

            if (e.NewValue != null && e.OldValue == null)
                button.PreviewMouseLeftButtonDown += OnNoKeyAndClick;
            else if (e.NewValue == null && e.OldValue != null)
                button.PreviewMouseLeftButtonDown -= OnNoKeyAndClick;
        }

        private static void ShiftAndClickCommandFired(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var button = target as UIElement;
            if (button == null)
                return;

            if (e.NewValue != null && e.OldValue == null)
                button.PreviewMouseLeftButtonDown += OnShiftAndClick;
            else if (e.NewValue == null && e.OldValue != null)
                button.PreviewMouseLeftButtonDown -= OnShiftAndClick;
        }

        private static void OnCtrlAndClick(object sender, MouseButtonEventArgs e)
        {
            // Example: Ctrl held alone gives Modifiers == Control, so the command runs. Ctrl+Alt
            // gives Control | Alt, so this returns and the no-modifier click handler runs instead.
            if (System.Windows.Input.Keyboard.Modifiers != ModifierKeys.Control)
                return;

            var button = sender as UIElement;
            if (button == null)
                return;

            // The handler is shared by all elements, so the command and parameter are read from
            // the element that raised the press.
            var command = (ICommand)button.GetValue(CtrlAndClickCommandProperty);
            var commandParameter = button.GetValue(CtrlAndClickCommandParameterProperty);

            // Nothing happens when the command is null or CanExecute is false. Handled stays
            // unchanged, so the press continues along its route.
            if (command != null && command.CanExecute(commandParameter))
                command.Execute(commandParameter);
        }


        private static void OnCtrlDown(object sender, KeyEventArgs e)
        {
            // Passes for either single modifier. Any other key pressed while Ctrl or Shift alone
            // is held also runs the command.
            if (System.Windows.Input.Keyboard.Modifiers != ModifierKeys.Control && System.Windows.Input.Keyboard.Modifiers != ModifierKeys.Shift)
                return;

            var window = sender as UIElement;
            if (window != null)
            {
                var command = (ICommand)window.GetValue(CtrlDownCommandProperty);
                // The key commands receive a new zero-length array instead of the parameter
                // property.
                var commandParameter = new object[0];

                if (command != null && command.CanExecute(commandParameter))
                    command.Execute(commandParameter);
            }
        }


        private static void OnCtrlUp(object sender, KeyEventArgs e)
        {
            // Fires after any key release that leaves neither exactly Ctrl nor exactly Shift held.
            // An ordinary key released with no modifiers qualifies too.
            if (System.Windows.Input.Keyboard.Modifiers == ModifierKeys.Control || System.Windows.Input.Keyboard.Modifiers == ModifierKeys.Shift)
                return;

            var window = sender as UIElement;
            if (window != null)
            {
                var command = (ICommand)window.GetValue(CtrlUpCommandProperty);
                var commandParameter = new object[0];

                if (command != null && command.CanExecute(commandParameter))
                    command.Execute(commandParameter);
            }
        }

        private static void OnNoKeyAndClick(object sender, MouseButtonEventArgs e)
        {
            // Only the exact Ctrl and exact Shift states are excluded. No modifiers, Alt, or
            // Ctrl+Shift all reach the command.
            if (System.Windows.Input.Keyboard.Modifiers == ModifierKeys.Control || System.Windows.Input.Keyboard.Modifiers == ModifierKeys.Shift)
                return;

            var button = sender as UIElement;
            if (button == null)
                return;

            var command = (ICommand)button.GetValue(NoKeyAndClickCommandProperty);
            // Takes the ctrl-click parameter property, because no separate parameter exists for
            // this command.
            var commandParameter = button.GetValue(CtrlAndClickCommandParameterProperty);

            if (command != null && command.CanExecute(commandParameter))
                command.Execute(commandParameter);
        }

        private static void OnShiftAndClick(object sender, MouseButtonEventArgs e)
        {
            // Shift must be the only modifier. Shift+Ctrl goes to the no-modifier click handler.
            if (System.Windows.Input.Keyboard.Modifiers != ModifierKeys.Shift)
                return;

            var button = sender as UIElement;
            if (button == null)
                return;

            var command = (ICommand)button.GetValue(ShiftAndClickCommandProperty);
            var commandParameter = button.GetValue(CtrlAndClickCommandParameterProperty);

            if (command != null && command.CanExecute(commandParameter))
                command.Execute(commandParameter);
        }

        /// <summary>
        /// The static Get/Set pairs are what XAML uses for these attached properties. A Set call
        /// runs the matching change callback.
        /// </summary>
        public static ICommand GetCtrlAndClickCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(CtrlAndClickCommandProperty);
        }

        public static void SetCtrlAndClickCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(CtrlAndClickCommandProperty, value);
        }

        public static ICommand GetNoKeyAndClickCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(NoKeyAndClickCommandProperty);
        }

        public static void SetNoKeyAndClickCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(NoKeyAndClickCommandProperty, value);
        }

        public static ICommand GetCtrlDownCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(CtrlDownCommandProperty);
        }

        public static void SetCtrlDownCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(CtrlDownCommandProperty, value);
        }

        public static ICommand GetCtrlUpCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(CtrlUpCommandProperty);
        }

        public static void SetCtrlUpCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(CtrlUpCommandProperty, value);
        }

        public static object GetCtrlAndClickCommandParameter(DependencyObject obj)
        {
            return obj.GetValue(CtrlAndClickCommandParameterProperty);
        }

        public static void SetCtrlAndClickCommandParameter(DependencyObject obj, Object value)
        {
            obj.SetValue(CtrlAndClickCommandParameterProperty, value);
        }
        public static bool GetCtrlAndClickProperty(DependencyObject obj)
        {
            return (bool)obj.GetValue(CtrlAndClickProperty);
        }

        public static void SetCtrlAndClickProperty(DependencyObject obj, bool value)
        {
            obj.SetValue(CtrlAndClickProperty, value);
        }

        public static ICommand GetShiftAndClickCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(ShiftAndClickCommandProperty);
        }

        public static void SetShiftAndClickCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(ShiftAndClickCommandProperty, value);
        }
    }
}
