/*
 * Carries the outcome of a business command: the facts it touched, the transaction context to
 * record, and flags for rollback, error handling and the rule engine.
 */
using System.Collections.Generic;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands
{
	[System.Diagnostics.DebuggerDisplay("UnhandleErrors={UnhandleErrors}; DisableRuleEngine={DisableRuleEngine}")]
	public class CommandResult
	{
		private IEnumerable<object> _facts;
		public bool DisableRuleEngine { get; set; }

		public IEnumerable<object> Facts
		{
			// The getter never yields null, and the setter also turns null into an empty list.
			get { return _facts ?? new List<object>(); }
			set { _facts = value ?? new List<object>(); }
		}

		public bool Rollback { get; set; }
		public TransactionContext TransactionContext { get; set; }
		public bool UnhandleErrors { get; set; }
	}
}
