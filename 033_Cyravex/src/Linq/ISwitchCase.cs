/*
 * Starts a case whose expression predicate tests the switched value.
 */
using System;
using System.Linq.Expressions;

namespace Cyravex.Linq
{
	public interface ISwitchCase<T>
	{
		ISwitchCaseStatement<T> Case(Expression<Func<T, bool>> predicate);
	}
}
