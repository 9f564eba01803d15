/*
 * Turns keyboard-modifier state into command calls through attached properties on any UIElement.
 * Setting a command property subscribes a static handler to the element's tunneling left-button-up
 * or key events, and clearing it unsubscribes. Each handler reads Keyboard.Modifiers when the
 * event arrives, fetches the command back from the sender, and executes it only if CanExecute
 * agrees. The three click commands share one parameter property, while the key commands always get
 * an empty object array. A separate boolean property marks Ctrl-only left-button presses handled,
 * so handlers later on the route that ignore handled events skip them.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Cyravex.Windows.Behaviors
{
    public class CtrlKeyBehavior
    {
        /// <summary>
        /// Ctrl-click command. Its change callback wires the button-up handler, which reads this
        /// value again on every click.
        /// </summary>
        public static readonly DependencyProperty CtrlAndClickCommandProperty =
        DependencyProperty.RegisterAttached("CtrlAndClickCommand", typeof(ICommand),
                          typeof(CtrlKeyBehavior), new PropertyMetadata(CtrlAndClickCommandFired));

        /// <summary>
        /// The one parameter for the ctrl-click, shift-click and no-modifier click commands. It has
        /// no change callback, so setting it alone subscribes nothing.
        /// </summary>
        public static readonly DependencyProperty CtrlAndClickCommandParameterProperty =
            DependencyProperty.RegisterAttached("CtrlAndClickCommandParameter", typeof(object),
                                                typeof(CtrlKeyBehavior));


        /// <summary>
        /// Run from the tunneling key-down handler whenever Ctrl alone or Shift alone is held, for
        /// any key pressed.
        /// </summary>
        public static readonly DependencyProperty CtrlDownCommandProperty =
            DependencyProperty.RegisterAttached("CtrlDownCommand", typeof(ICommand),
                                                typeof(CtrlKeyBehavior), new PropertyMetadata(CtrlDownCommandFired));

        /// <summary>
        /// Run from the tunneling key-up handler whenever the remaining modifiers are neither
        /// exactly Ctrl nor exactly Shift.
        /// </summary>
        public static readonly DependencyProperty CtrlUpCommandProperty =
            DependencyProperty.RegisterAttached("CtrlUpCommand", typeof(ICommand),
                                                typeof(CtrlKeyBehavior), new PropertyMetadata(CtrlUpCommandFired));

        public static readonly DependencyProperty NoKeyAndClickCommandProperty =
            DependencyProperty.RegisterAttached("NoKeyAndClickCommand", typeof(ICommand),
                                                typeof(CtrlKeyBehavior), new PropertyMetadata(NoKeyAndClickCommandFired));

        /// <summary>
        /// Its change callback installs the Ctrl-press suppressor. No handler reads the boolean
        /// value itself.
        /// </summary>
        public static readonly DependencyProperty CtrlAndClickProperty =
            DependencyProperty.RegisterAttached("CtrlAndClickProperty", typeof(bool), typeof(CtrlKeyBehavior),
                new PropertyMetadata(CtrlAndSelectFired));
        public static readonly DependencyProperty ShiftAndClickCommandProperty =
            DependencyProperty.RegisterAttached("ShiftAndClickCommand", typeof(ICommand),
                                                typeof(CtrlKeyBehavior), new PropertyMetadata(ShiftAndClickCommandFired));

        /// <summary>
        /// Subscribes only on a null-to-value change and unsubscribes only on value-to-null.
        /// Swapping one command for another keeps exactly one subscription, and the handler finds
        /// the new command by reading the property at click time.
        /// </summary>
        private static void CtrlAndClickCommandFired(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            // A target that is not a UIElement keeps the property value but gets no handler.
            var button = target as UIElement;
            if (button == null)
                return;

            if (e.NewValue != null && e.OldValue == null)
                button.PreviewMouseLeftButtonUp += OnCtrlAndClick;
            else if (e.NewValue == null && e.OldValue != null)
                button.PreviewMouseLeftButtonUp -= OnCtrlAndClick;
        }

        /// <summary>
        /// Adds the suppressor on every change of the flag, whatever the new value. Nothing in this
        /// class removes it.
        /// </summary>
        public static void CtrlAndSelectFired(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as UIElement;
            if (control == null)
                return;

            control.PreviewMouseLeftButtonDown += control_PreviewMouseLeftButtonDown;
        }

        /// <summary>
        /// This is an equality test, not a flag test, so Ctrl+Shift or Ctrl+Alt presses pass
        /// untouched. Only Ctrl alone sets Handled, and that affects the press only: the release
        /// still arrives for the button-up commands.
        /// </summary>
        private static void control_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (System.Windows.Input.Keyboard.Modifiers == ModifierKeys.Control)
                e.Handled = true;
        }


        /// <summary>
        /// Same null-transition wiring as the click commands, but on PreviewKeyDown. Because the
        /// event tunnels, keys pressed on focused descendants reach it as well.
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
                button.PreviewMouseLeftButtonUp += OnNoKeyAndClick;
            else if (e.NewValue == null && e.OldValue != null)
                button.PreviewMouseLeftButtonUp -= OnNoKeyAndClick;
        }

        private static void ShiftAndClickCommandFired(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var button = target as UIElement;
            if (button == null)
                return;

            if (e.NewValue != null && e.OldValue == null)
                button.PreviewMouseLeftButtonUp += OnShiftAndClick;
            else if (e.NewValue == null && e.OldValue != null)
                button.PreviewMouseLeftButtonUp -= OnShiftAndClick;
        }

        private static void OnCtrlAndClick(object sender, MouseButtonEventArgs e)
        {
            // Example: holding Ctrl+Shift makes Modifiers Control | Shift, which is not equal to
            // Control. The command is skipped here, and OnNoKeyAndClick runs instead.
            if (System.Windows.Input.Keyboard.Modifiers != ModifierKeys.Control)
                return;

            var button = sender as UIElement;
            if (button == null)
                return;

            // One static handler serves every element, so the command comes from the sender rather
            // than from a captured value.
            var command = (ICommand)button.GetValue(CtrlAndClickCommandProperty);
            var commandParameter = button.GetValue(CtrlAndClickCommandParameterProperty);

            // A null command or a false CanExecute turns the click into a no-op. Handled is never
            // set, so the element still processes the release.
            if (command != null && command.CanExecute(commandParameter))
                command.Execute(commandParameter);
        }


        private static void OnCtrlDown(object sender, KeyEventArgs e)
        {
            // Either Ctrl alone or Shift alone passes, although only CtrlDownCommand is read. With
            // both held, Modifiers is Control | Shift and nothing runs.
            if (System.Windows.Input.Keyboard.Modifiers != ModifierKeys.Control && System.Windows.Input.Keyboard.Modifiers != ModifierKeys.Shift)
                return;

            var window = sender as UIElement;
            if (window != null)
            {
                var command = (ICommand)window.GetValue(CtrlDownCommandProperty);
                // A fresh empty array is passed, not the click parameter property.
                var commandParameter = new object[0];

                if (command != null && command.CanExecute(commandParameter))
                    command.Execute(commandParameter);
            }
        }


        private static void OnCtrlUp(object sender, KeyEventArgs e)
        {
            // Mirror of OnCtrlDown's test. It runs after releasing Ctrl with nothing else held,
            // and also on releasing an ordinary key with no modifiers.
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
            // Runs with no modifiers and with mixes such as Ctrl+Shift or Alt, because only the
            // two exact single-modifier states are excluded.
            if (System.Windows.Input.Keyboard.Modifiers == ModifierKeys.Control || System.Windows.Input.Keyboard.Modifiers == ModifierKeys.Shift)
                return;

            var button = sender as UIElement;
            if (button == null)
                return;

            var command = (ICommand)button.GetValue(NoKeyAndClickCommandProperty);
            // Reads the ctrl-click parameter property, since this command has none of its own.
            var commandParameter = button.GetValue(CtrlAndClickCommandParameterProperty);

            if (command != null && command.CanExecute(commandParameter))
                command.Execute(commandParameter);
        }

        private static void OnShiftAndClick(object sender, MouseButtonEventArgs e)
        {
            // Shift alone only. Shift+Ctrl falls through to the no-modifier click handler.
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
        /// These Get/Set pairs make the properties usable from XAML. Setting through them triggers
        /// the change callbacks above.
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
