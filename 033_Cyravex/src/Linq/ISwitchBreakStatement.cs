/*
 * Break closes a case and returns the switch for more cases.
 */
namespace Cyravex.Linq
{
	public interface ISwitchBreakStatement<T>
	{
		ISwitchStatement<T> Break();
	}
}
