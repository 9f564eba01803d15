/*
 * Exception whose message names the failing rule's runtime type together with the given text.
 */
using System;

namespace Cyravex.Rule
{
	

	public class RuleException : Exception
	{
		public RuleException(IRule rule, string message) : base(
			string.Format("error caused in rule {0}, error: {1}", rule.GetType().Name, message))
		{
		}
	}
}
