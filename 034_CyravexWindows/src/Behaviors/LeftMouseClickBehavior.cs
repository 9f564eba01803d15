/*
 * Attached properties that run an ICommand when the left mouse button acts on a FrameworkElement.
 * PreviewLeftMouseClick, LeftMouseClickDown and LeftMouseClickUp each add their handler when the
 * property goes from null to a command and remove it when it goes back to null. Those handlers
 * read the command again at event time and call CanExecute and Execute with an empty object array.
 * MouseRelativOffsetCommand instead passes where the click landed, as fractions of the element's
 * size. Its handler is tied to the element's Loaded and Unloaded, so it is detached while the
 * element is out of the tree and restored when it returns.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Cyravex.Windows.Behaviors
{
    public class LeftMouseClickBehavior
    {
        /// <summary>
        /// This command is hooked to the tunnelling PreviewMouseLeftButtonDown. It still runs when
        /// a child control, such as a button, marks the bubbling MouseLeftButtonDown as handled.
        /// </summary>
        public static DependencyProperty PreviewLeftMouseClickProperty =
            DependencyProperty.RegisterAttached("PreviewLeftMouseClick", typeof(ICommand),
                typeof(LeftMouseClickBehavior),
                new PropertyMetadata(PreviewLeftMouseClickFired));

        public static DependencyProperty LeftMouseClickDownProperty =
            DependencyProperty.RegisterAttached("LeftMouseClickDown", typeof(ICommand),
                typeof(LeftMouseClickBehavior),
                new PropertyMetadata(LeftMouseClickDownFired));

        public static DependencyProperty LeftMouseClickUpProperty =
            DependencyProperty.RegisterAttached("LeftMouseClickUp", typeof(ICommand),
                typeof(LeftMouseClickBehavior),
                new PropertyMetadata(LeftMouseClickUpFired));

        /// <summary>
        /// Unlike the three command properties above, its change callback subscribes on every
        /// change. It does not compare the old and new values.
        /// </summary>
        public static readonly DependencyProperty MouseRelativOffsetCommandProperty =
            DependencyProperty.RegisterAttached("MouseRelativOffsetCommand", typeof(ICommand),
                typeof(LeftMouseClickBehavior),
                new PropertyMetadata(OnMouseRelativOffsetCommandFire));

        public static ICommand GetMouseRelativOffsetCommand(DependencyObject obj)
            => (ICommand)obj.GetValue(MouseRelativOffsetCommandProperty);

        /// <summary>
        /// The command is read from the element when the event fires, not when it was subscribed.
        /// If one command is replaced by another, the new one runs without resubscribing.
        /// </summary>
        private static void LeftMouseClickDown(object sender, RoutedEventArgs e)
        {
            if (!(sender is FrameworkElement control))
                return;

            ICommand command = (ICommand)control.GetValue(LeftMouseClickDownProperty);
            if (command.CanExecute(new object[0]))
                command.Execute(new object[0]);
        }

        private static void LeftMouseClickDownFired(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            if (!(target is FrameworkElement control))
                return;

            // Only a change between null and non-null touches the subscription. Going from one
            // command to another hits neither branch, so exactly one handler stays attached. The
            // up and preview callbacks below follow the same rule.
            if (e.NewValue != null && e.OldValue == null)
                control.MouseLeftButtonDown += LeftMouseClickDown;
            else if (e.NewValue == null && e.OldValue != null)
                control.MouseLeftButtonDown -= LeftMouseClickDown;
        }

        private static void LeftMouseClickUp(object sender, RoutedEventArgs e)
        {
            if (!(sender is FrameworkElement control))
                return;

            ICommand command = (ICommand)control.GetValue(LeftMouseClickUpProperty);
            if (command.CanExecute(new object[0]))
                command.Execute(new object[0]);
        }

        private static void LeftMouseClickUpFired(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            if (!(target is FrameworkElement control))
                return;

            if (e.NewValue != null && e.OldValue == null)
                control.MouseLeftButtonUp += LeftMouseClickUp;
            else if (e.NewValue == null && e.OldValue != null)
                control.MouseLeftButtonUp -= LeftMouseClickUp;
        }

        private static void OnMouseRelativOffsetCommandFire(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (!(d is FrameworkElement frameworkElement))
                return;

            // Keeps one subscription on every change of the property, a change to null included. The handler
            // returns on a null command, Unloaded takes both handlers off again and Loaded puts them back.
            frameworkElement.PreviewMouseLeftButtonDown -= OnRelativPointCommandMouseLeftButtonDown;
            frameworkElement.PreviewMouseLeftButtonDown += OnRelativPointCommandMouseLeftButtonDown;
            frameworkElement.Unloaded -= OnRelativOffsetCommandUnloaded;
            frameworkElement.Unloaded += OnRelativOffsetCommandUnloaded;
            frameworkElement.Loaded -= OnRelativOffsetCommandLoaded;
            frameworkElement.Loaded += OnRelativOffsetCommandLoaded;
        }

        private static void OnRelativPointCommandMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is FrameworkElement frameworkElement))
                return;

            // Mouse.GetPosition returns the pointer position relative to the element's top-left
            // corner, in device-independent units.
            Point relativMousePosition = Mouse.GetPosition(frameworkElement);
            ICommand command = GetMouseRelativOffsetCommand(frameworkElement);

            if (command is null)
                return;

            // Example: a click at (50, 20) on an element 200 wide and 100 tall gives (0.25, 0.2).
            // Points inside the element fall between 0 and 1. A zero ActualWidth or ActualHeight
            // gives infinity or NaN under double division.
            double xRelative = relativMousePosition.X / frameworkElement.ActualWidth;
            double yRelative = relativMousePosition.Y / frameworkElement.ActualHeight;

            // The same tuple goes to both CanExecute and Execute. Item1 is the horizontal fraction
            // and Item2 the vertical one.
            Tuple<double, double> positionTupel = new Tuple<double, double>(xRelative, yRelative);

            if (command.CanExecute(positionTupel))
                command.Execute(positionTupel);
        }

        /// <summary>
        /// Unloaded never removes this Loaded handler, so it stays attached. Each time the element
        /// is loaded again, it restores the click and Unloaded subscriptions.
        /// </summary>
        private static void OnRelativOffsetCommandLoaded(object sender, RoutedEventArgs e)
        {
            if (!(sender is FrameworkElement frameworkElement))
                return;

            frameworkElement.PreviewMouseLeftButtonDown -= OnRelativPointCommandMouseLeftButtonDown;
            frameworkElement.PreviewMouseLeftButtonDown += OnRelativPointCommandMouseLeftButtonDown;
            frameworkElement.Unloaded -= OnRelativOffsetCommandUnloaded;
            frameworkElement.Unloaded += OnRelativOffsetCommandUnloaded;
        }

        /// <summary>
        /// After this runs, clicks on the element produce no relative-offset command until the next
        /// Loaded re-adds both handlers.
        /// </summary>
        private static void OnRelativOffsetCommandUnloaded(object sender, RoutedEventArgs e)
        {
            if (!(sender is FrameworkElement frameworkElement))
                return;

            frameworkElement.PreviewMouseLeftButtonDown -= OnRelativPointCommandMouseLeftButtonDown;
            frameworkElement.Unloaded -= OnRelativOffsetCommandUnloaded;
        }

        private static void PreviewLeftMouseClick(object sender, RoutedEventArgs e)
        {
            if (!(sender is FrameworkElement control))
                return;

            ICommand command = (ICommand)control.GetValue(PreviewLeftMouseClickProperty);
            // Like the down and up handlers, this passes an empty object array rather than null as
            // the command parameter.
            if (command.CanExecute(new object[0]))
                command.Execute(new object[0]);
        }

        private static void PreviewLeftMouseClickFired(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            if (!(target is FrameworkElement control))
                return;

            if (e.NewValue != null && e.OldValue == null)
                control.PreviewMouseLeftButtonDown += PreviewLeftMouseClick;
            else if (e.NewValue == null && e.OldValue != null)
                control.PreviewMouseLeftButtonDown -= PreviewLeftMouseClick;
        }

        public static void SetLeftMouseClickDown(DependencyObject target, ICommand value)
        {
            target.SetValue(LeftMouseClickDownProperty, value);
        }

        public static void SetLeftMouseClickUp(DependencyObject target, ICommand value)
        {
            target.SetValue(LeftMouseClickUpProperty, value);
        }

        public static void SetMouseRelativOffsetCommand(DependencyObject obj, ICommand value)
            => obj.SetValue(MouseRelativOffsetCommandProperty, value);

        public static void SetPreviewLeftMouseClick(DependencyObject target, ICommand value)
        {
            target.SetValue(PreviewLeftMouseClickProperty, value);
        }
    }
}
