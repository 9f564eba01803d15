/*
 * Implements an ICommand whose CanExecute check can run on a background STA task through
 * DelayedCanExecuteImplementation. That helper returns false until the result is cached, then
 * raises CanExecuteChanged, and this command relays it to handlers held through weak references.
 * Execution is task based: a synchronous action is wrapped in an already completed task. The
 * non-generic class adapts parameterless delegates, and Synchronous exposes the same delegates as
 * a plain Prism DelegateCommand.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Cyravex.Base.Prism.SelectionTool.Commands.Helpers;
using Cyravex.Threading.Tasks;
using Cyravex.Windows;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Base.Prism.SelectionTool.Commands
{
	public class DelayedDelegateCommand : DelayedDelegateCommand<object>
	{
		/// <summary>
		/// Without a check delegate, the command reports that it can always execute.
		/// </summary>
		public DelayedDelegateCommand(Action executeMethod)
			: this(executeMethod, () => true)
		{
		}

		public DelayedDelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
			: base(o => { executeMethod(); }, o => canExecuteMethod())
		{
		}
	}

	public class DelayedDelegateCommand<T> : ICommand, ISupportsDelayedCanExecute
	{
		private readonly Func<T, bool> _canExecuteMethod;
		private readonly DelayedCanExecuteImplementation _delayedImplementation = new DelayedCanExecuteImplementation();
		private readonly Func<T, Task> _executeMethod;
		private System.Collections.Generic.List<System.WeakReference> _canExecuteChangedHandlers;
		private ICommand _synchronous;

		private DelayedDelegateCommand(Func<T, Task> executeMethod)
		{
			// Asynchronous checking is on by default, so the first CanExecute call answers false
			// while the check is still running.
			CheckExecuteAsync = true;
			// When a background check finishes, the helper calls RaiseCanExecuteChanged here.
			// ClearResult is skipped because the check is still flagged as running, controls query
			// again, and they get the cached value.
			_delayedImplementation.CanExecuteChanged += DelayedImplementationCanExecuteChanged;
			_executeMethod = executeMethod;
		}

		private DelayedDelegateCommand(Func<T, Task> executeMethod, Func<T, bool> canExecuteMethod)
			: this(executeMethod)
		{
			_canExecuteMethod = canExecuteMethod;
		}

		public DelayedDelegateCommand(Action<T> executeMethod) : this(o =>
		{
			executeMethod(o);
			// Task.Delay(0) returns a completed task, so a synchronous action has finished by the
			// time Execute awaits it.
			return Task.Delay(0);
		})
		{
		}

		public DelayedDelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
			: this(executeMethod)
		{
			_canExecuteMethod = canExecuteMethod;
		}

		public bool CheckExecuteAsync
		{
			get { return _delayedImplementation.CheckExecuteAsync; }
			set { _delayedImplementation.CheckExecuteAsync = value; }
		}

		/// <summary>
		/// Created on first access; it uses the same delegates but checks CanExecute directly,
		/// without the delayed caching.
		/// </summary>
		public ICommand Synchronous => _synchronous ?? (_synchronous = DelegateCommand<T>.FromAsyncHandler(_executeMethod, _canExecuteMethod));

		public bool CanExecute(object parameter)
		{
			return _delayedImplementation.CanExecute(_canExecuteMethod, parameter);
		}

		private void DelayedImplementationCanExecuteChanged(object sender, EventArgs e)
		{
			RaiseCanExecuteChanged();
		}

		async void ICommand.Execute(object parameter)
		{
			// The public Execute returns the Task so that callers can await it.
			await Execute(parameter);
		}

		public async Task Execute(object parameter)
		{
			// The cast to T throws for a parameter of another type, and for null when T is a value
			// type.
			await _executeMethod((T) parameter);
		}

		public static DelayedDelegateCommand<T> FromAsyncHandler(Func<T, Task> executeMethod)
		{
			return new DelayedDelegateCommand<T>(executeMethod);
		}

		public static DelayedDelegateCommand<T> FromAsyncHandler(Func<T, Task> executeMethod,
			Func<T, bool> canExecuteMethod)
		{
			return new DelayedDelegateCommand<T>(executeMethod, canExecuteMethod);
		}

		private void OnCanExecuteChanged()
		{
			WeakEventHandlerManager.CallWeakReferenceHandlers(this, _canExecuteChangedHandlers);
		}

		public void RaiseCanExecuteChanged()
		{
			// The cached answer is cleared first so that the query triggered next computes it
			// again.
			_delayedImplementation.ClearResult();
			OnCanExecuteChanged();
		}

		public event EventHandler CanExecuteChanged
		{
			// Handlers are stored as weak references, so subscribing does not keep the bound
			// control alive; 2 is the initial list size.
			add { WeakEventHandlerManager.AddWeakReferenceHandler(ref _canExecuteChangedHandlers, value, 2); }
			remove { WeakEventHandlerManager.RemoveWeakReferenceHandler(_canExecuteChangedHandlers, value); }
		}
	}
}
