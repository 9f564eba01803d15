/*
 * Switch entry point offering further cases plus a Default case.
 */
using System.Linq.Expressions;

namespace Cyravex.Linq
{
	public interface ISwitchStatement<T> : ISwitchCase<T>
	{
		ISwitchCaseStatement<T> Default();
	}
}
