/*
 * Names of the four selection option types; a new list is built on every call.
 */
using System.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Model
{
	public struct SelectionOptionTypes
	{
		public static IEnumerable<string> GetAllOptionTypes()
		{
			return new List<string>()
			{
				"SearchOption",
				"BooleanOption",
				"SpinnerOption",
				"ListOption"
			};
		}
	}
}
