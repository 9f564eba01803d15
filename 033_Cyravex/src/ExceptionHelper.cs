using System;
using System.Text;

namespace Cyravex
{
	/// <summary>
	/// Helper functions for walking an exception and its inner exceptions.
	/// </summary>
	public static class ExceptionHelper
	{
		/// <summary>
		/// Walks the exception and its chain of inner exceptions, outermost first, and lets
		/// <paramref name="appendDetails"/> write the details of each into one text.
		/// </summary>
		public static string CreateExceptionDetails(Exception exception, Action<Exception, StringBuilder> appendDetails)
		{
			var sb = new StringBuilder();
			for (var current = exception; current != null; current = current.InnerException)
			{
				appendDetails(current, sb);
			}
			return sb.ToString();
		}

		/// <summary>
		/// True if the exception or one of its inner exceptions is of type <typeparamref name="T"/>.
		/// The inner exceptions of an <see cref="AggregateException"/> are searched as well.
		/// </summary>
		public static bool ContainsExceptionOfType<T>(Exception exception) where T : Exception
		{
			if (exception == null)
			{
				return false;
			}
			if (exception is T)
			{
				return true;
			}
			var aggregate = exception as AggregateException;
			if (aggregate != null)
			{
				foreach (var inner in aggregate.InnerExceptions)
				{
					if (ContainsExceptionOfType<T>(inner))
					{
						return true;
					}
				}
				return false;
			}
			return ContainsExceptionOfType<T>(exception.InnerException);
		}
	}
}
