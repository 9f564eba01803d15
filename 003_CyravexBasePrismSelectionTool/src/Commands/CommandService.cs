/*
 * Creates command objects by compiling a call to the type's parameterless constructor, and logs
 * and wraps any failure in a CommandServiceException. The Type-based overload reaches the generic
 * method through reflection. ContextChanged is raised only when a caller invokes
 * RaiseContextChanged.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Reflection;
using System.Reflection.Emit;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Logging;
using Cyravex.Windows;

namespace Cyravex.Base.Prism.SelectionTool.Commands
{
	public class CommandService : ICommandService
	{
		private readonly ILogger _logger;

		public CommandService(ILogger logger)
		{
			_logger = logger;
		}

		public T GetCommand<T>() where T : IBaseCommand
		{
			var type = typeof (T);
			try
			{
				// Expression.New throws for a type without a public parameterless constructor, and
				// the catch below wraps that error.
				var instance = Expression.New(type);
				var lambda = Expression.Lambda<Func<T>>(instance).Compile();
				return lambda();
			}
			catch (Exception e)
			{
				var commandException = new CommandServiceException(
					string.Format("could not create command-object of type '{0}'", type), e);
				_logger.Error(commandException, this);
				throw commandException;
			}
		}

		public IBaseCommand GetCommand(Type commandType)
		{
			// An empty parameter-type array selects the overload that takes no arguments, which is
			// the generic GetCommand<T>, not this Type-based one.
			var genericMethod = GetType().GetMethod("GetCommand", new Type[] {});
			if (null == genericMethod)
			{
				throw (new CommandServiceException("no generic method found."));
			}

			// MakeGenericMethod checks the IBaseCommand constraint, so a type that does not
			// implement it throws ArgumentException here, outside the wrapping.
			var constructedMethod = genericMethod.MakeGenericMethod(new[] {commandType});
			// Reflection wraps an exception thrown inside GetCommand<T> in a
			// TargetInvocationException.
			var command = constructedMethod.Invoke(this, null) as IBaseCommand;

			if (command == null)
			{
				throw (new CommandServiceException("Could not create command."));
			}

			return command;
		}

		#region ---event methods---

		public event Action ContextChanged;

		public void RaiseContextChanged()
		{
			// The handler is copied to a local so that an unsubscribe between the null check and
			// the call cannot leave a null delegate.
			var contextChanged = ContextChanged;
			if (contextChanged != null)
			{
				contextChanged();
			}
		}

		#endregion
	}
}
