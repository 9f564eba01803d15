using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cyravex.Windows.Behaviors
{
    /// <summary>
    /// A base behavior that allows a command to be bound to a control
    /// </summary>
    public class CommandBehaviorBase<T> where T : UIElement
    {
        #region Constructors

        /// <summary>
        /// Initialise the command behavior.
        /// </summary>
        public CommandBehaviorBase(T targetObject)
        {
            // Held weakly so the behavior does not keep the control alive. TargetObject returns
            // null once the control has been collected.
            _targetObject = new WeakReference(targetObject);
        }

        #endregion // Constructors

        #region Members

        /// <summary>
        /// The bindable command
        /// </summary>
        private ICommand _command;

        /// <summary>
        /// The bindable command parameter
        /// </summary>
        private object _commandParameter;

        /// <summary>
        /// A weak reference to the target to which the command is attached
        /// </summary>
        private readonly WeakReference _targetObject;

        #endregion // Members

        #region Properties

        /// <summary>
        /// Gets the target element as a UIElement
        /// </summary>
        protected T TargetObject
        {
            get { return _targetObject.Target as T; }
        }

        /// <summary>
        /// Defaults to false, so IsEnabled is left alone unless a subclass sets or overrides this.
        /// </summary>
        protected virtual bool AutoDisableControl { get; set; }

        /// <summary>
        /// Get/set the command
        /// </summary>
        public ICommand Command
        {
            get { return _command; }
            set
            {
                // If we already have a command, we must detach it
                if (null != _command)
                {
                    // Detaching first stops the old command from raising into this instance and
                    // from keeping it referenced.
                    _command.CanExecuteChanged -= CommandCanExecuteChanged;
                }

                _command = value;

                // If the new command is valid, we must attach to it
                if (null != _command)
                {
                    _command.CanExecuteChanged += CommandCanExecuteChanged;
                    // Setting a null command skips the update, so the control keeps its last
                    // enabled state.
                    UpdateEnabledState();
                }
            }
        }

        /// <summary>
        /// Get/set the command parameter
        /// </summary>
        public object CommandParameter
        {
            get { return _commandParameter; }
            set
            {
                // Compared by reference, so a boxed value type counts as a change every time and
                // re-evaluates CanExecute.
                if (_commandParameter != value)
                {
                    _commandParameter = value;
                    UpdateEnabledState();
                }
            }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Updates the target object's IsEnabled property based on the commands ability to execute
        /// </summary>
        protected virtual void UpdateEnabledState()
        {
            // Once the target has been collected, clearing Command drops the CanExecuteChanged
            // subscription. Clearing CommandParameter re-enters this method, and that second pass
            // finds both already null and stops.
            if (null == TargetObject)
            {
                Command = null;
                CommandParameter = null;
            }
            else if (null != Command)
            {
                // Targets that are not a Control are never enabled or disabled here.
                if (AutoDisableControl && TargetObject is Control)
                {
                    (TargetObject as Control).IsEnabled = Command.CanExecute(CommandParameter);
                }
            }
        }

        /// <summary>
        /// Updates the enabled state when the command's ability to execute changes
        /// </summary>
        private void CommandCanExecuteChanged(object sender, EventArgs e)
        {
            UpdateEnabledState();
        }

        /// <summary>
        /// If the command is not null, executes the command against the command parameter
        /// </summary>
        protected virtual void ExecuteCommand()
        {
            // CanExecute is not consulted before Execute.
            if (Command != null)
            {
                Command.Execute(CommandParameter);
            }
        }

        #endregion // Methods
    }
}
