/*
 * Wraps whatever ICommand is set in its Command dependency property: CanExecute and Execute are
 * passed through to it, and its CanExecuteChanged is re-raised as this object's own event. Because
 * it derives from Freezable, the wrapper can be declared as a XAML resource and its Command
 * property can be set by binding.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Cyravex.Windows.Behaviors.Commands
{
    public class CommandReference : Freezable, ICommand
    {
        #region Implementation of ICommand

        public bool CanExecute(object parameter)
        {
            // When no command is set, this reports false, so bound controls stay disabled.
            return Command != null && Command.CanExecute(parameter);
        }

        public void Execute(object parameter)
        {
            Command.Execute(parameter);
        }

        public event EventHandler CanExecuteChanged;

        #endregion

        #region Fields

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(CommandReference), new PropertyMetadata(OnCommandChanged));

        /// <summary>
        /// Registered under the name "CommandName"; it backs the CommandName property below.
        /// </summary>
        public static readonly DependencyProperty TestProperty = DependencyProperty.Register("CommandName",
            typeof(string), typeof(CommandReference));

        #endregion

        #region Properties

        public string CommandName
        {
            get
            {
                return (string)GetValue(TestProperty);
            }
            set
            {
                SetValue(TestProperty, value);
            }
        }

        public ICommand Command
        {
            get
            {
                return (ICommand)GetValue(CommandProperty);
            }
            set
            {
                SetValue(CommandProperty, value);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Forwards CanExecuteChanged from the new command instead of the old one, then raises the
        /// event once so bound controls re-query CanExecute right after the swap.
        /// </summary>
        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var commandReference = d as CommandReference;
            var oldCommand = e.OldValue as ICommand;
            var newCommand = e.NewValue as ICommand;
            if (commandReference == null)
            {
                return;
            }
            if (oldCommand != null)
            {
                oldCommand.CanExecuteChanged -= commandReference.OnCanExecuteChanged;
            }
            if (newCommand != null)
            {
                newCommand.CanExecuteChanged += commandReference.OnCanExecuteChanged;
            }
            commandReference.OnCanExecuteChanged(d, new EventArgs());
        }

        /// <summary>
        /// Re-raises the event with this wrapper as the sender, not the inner command.
        /// </summary>
        private void OnCanExecuteChanged(object sender, EventArgs e)
        {
            if (CanExecuteChanged != null)
            {
                CanExecuteChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Freezable requires this factory for cloning; it returns an empty instance whose
        /// properties are then copied by the base class.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new CommandReference();
        }
        #endregion
    }
}
