using System.Diagnostics;
using System.Linq;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
	/// <summary>
	/// Carries exactly one solution.
	/// </summary>
	[DebuggerDisplay("Solution={Solution}")]
	public class SolutionCreatedMessage : IdentifiableCreatedMessage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SolutionCreatedMessage" /> class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="solution">The solution.</param>
		public SolutionCreatedMessage(object sender, Solution solution)
			: base(sender, solution)
		{
		}

        /// <summary>
        /// Null when the item is not a Solution; the debugger view uses this property.
        /// </summary>
        public Solution Solution => Identifiables.First() as Solution;
	}
}
