/*
 * Announces one removed solution, which is held as the only identifiable and read back from the
 * first entry.
 */
using System.Linq;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
	public class SolutionRemovedMessage : IdentifiableRemovedMessage
	{
		public SolutionRemovedMessage(object sender, Solution solution)
			: base(sender, solution)
		{
		}

		/// <summary>
		/// Null when that first entry is not a Solution.
		/// </summary>
		public Solution Solution => Identifiables.First() as Solution;
	}
}
