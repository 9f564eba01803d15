/*
 * A case may add conditions or break; Execute leaves only Break.
 */
using System;

namespace Cyravex.Linq
{
	public interface ISwitchCaseStatement<T> : ISwitchCase<T>, ISwitchBreakStatement<T>
	{
		ISwitchBreakStatement<T> Execute(Action action);
		ISwitchBreakStatement<T> Execute(Action<T> action);
	}
}
