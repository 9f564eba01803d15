/*
 * Attached commands that fire from a PropertyGrid's ChangeProperties and PreviewChangeProperties
 * events. Setting ChangedCommand or PreviewChangedCommand subscribes a static handler to the
 * matching grid event, and clearing it unsubscribes. When the event is raised, the handler looks
 * up the current command and executes it with an empty object array. CommandWithChangedParameter
 * is read only as a switch that makes either handler throw.
 */
using Cyravex.Windows.Controls.PropertyGrid;
using System;
using System.Windows;
using System.Windows.Input;

namespace Cyravex.Windows.Behaviors
{
    public class PropertyGridChangedBehavior
    {
        /// <summary>
        /// Defaults to false; when true, both raise handlers throw instead of running a command.
        /// </summary>
        public static readonly DependencyProperty CommandWithChangedParameterProperty = DependencyProperty.RegisterAttached(
            "CommandWithChangedParameter", typeof(bool), typeof(PropertyGridChangedBehavior), new PropertyMetadata(false));
        public static readonly DependencyProperty ChangedCommandProperty = DependencyProperty.RegisterAttached(
            "ChangedCommand", typeof(ICommand), typeof(PropertyGridChangedBehavior),
            new PropertyMetadata(OnChangedCommandPropertyChanged));
        public static readonly DependencyProperty PreviewChangedCommandProperty = DependencyProperty.RegisterAttached(
            "PreviewChangedCommand", typeof(ICommand), typeof(PropertyGridChangedBehavior),
            new PropertyMetadata(OnPreviewChangedCommandPropertyChanged));

        public static ICommand GetChangedCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(ChangedCommandProperty);
        }
        public static bool GetCommandWithChangedParameter(DependencyObject obj)
        {
            return (bool)obj.GetValue(CommandWithChangedParameterProperty);
        }
        public static ICommand GetPreviewChangedCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(PreviewChangedCommandProperty);
        }
        public static void SetChangedCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(ChangedCommandProperty, value);
        }
        public static void SetCommandWithChangedParameter(DependencyObject obj, bool value)
        {
            obj.SetValue(CommandWithChangedParameterProperty, value);
        }
        public static void SetPreviewChangedCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(PreviewChangedCommandProperty, value);
        }

        private static void OnChangedCommandPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var propertyGrid = dependencyObject as PropertyGrid;
            if (propertyGrid == null)
                return;

            // Subscribes only on the change from null to non-null and unsubscribes only on the
            // reverse. Swapping one command for another therefore keeps the single handler, which
            // reads the current command when the event fires. On any object that is not a
            // PropertyGrid the command is stored but never run.
            if (args.NewValue != null && args.OldValue == null)
                propertyGrid.ChangeProperties += RaiseChangePropertiesCommand;
            else if (args.NewValue == null && args.OldValue != null)
                propertyGrid.ChangeProperties -= RaiseChangePropertiesCommand;

        }
        private static void OnPreviewChangedCommandPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var propertyGrid = dependencyObject as PropertyGrid;
            if (propertyGrid == null)
                return;

            if (args.NewValue != null && args.OldValue == null)
                propertyGrid.PreviewChangeProperties += RaisePreviewChangePropertiesCommand;
            else if (args.NewValue == null && args.OldValue != null)
                propertyGrid.PreviewChangeProperties -= RaisePreviewChangePropertiesCommand;

        }
        /// <summary>
        /// The flag is checked before the command lookup, so with CommandWithChangedParameter true
        /// an event throws even when no command is set. The event args are not passed on;
        /// CanExecute and Execute both receive the same empty array.
        /// </summary>
        private static void RaiseChangePropertiesCommand(object sender, PropertyChangedEventArgs e)
        {
            var propertyGrid = sender as PropertyGrid;
            if (propertyGrid == null)
                return;

            object[] parameter = new object[0];
            if (GetCommandWithChangedParameter(propertyGrid))
                throw new Exception("Changes of values \u200B\u200Bof a PropertyGrid can not be done with arguments via behavoir.");

            var command = GetChangedCommand(propertyGrid);
            if (command == null)
                return;

            if (command.CanExecute(parameter))
                command.Execute(parameter);
        }

        /// <summary>
        /// Handles the preview event with the same throw rule and empty parameter array, but runs
        /// PreviewChangedCommand.
        /// </summary>
        private static void RaisePreviewChangePropertiesCommand(object sender, PropertyChangedEventArgs e)
        {
            var propertyGrid = sender as PropertyGrid;
            if (propertyGrid == null)
                return;

            object[] parameter = new object[0];
            if (GetCommandWithChangedParameter(propertyGrid))
                throw new Exception("Changes of values \u200B\u200Bof a PropertyGrid can not be done with arguments via behavoir.");

            var command = GetPreviewChangedCommand(propertyGrid);
            if (command == null)
                return;

            if (command.CanExecute(parameter))
                command.Execute(parameter);
        }
    }
}
