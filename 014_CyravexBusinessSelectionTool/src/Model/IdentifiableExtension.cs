/*
 * Lets callers use extension syntax for two helper queries: IsOrderOnly on any identifiable with
 * string ids, and GetGraphPathProperties on an association. Each one forwards its argument
 * unchanged to the static helper and returns that helper's result.
 */
using System.Collections.Generic;
using Cyravex.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Model
{
	public static class IdentifiableExtension
	{
		/// <summary>
		/// See <see cref="SolutionGraphHelper.IsOrderOnly"/>.
		/// </summary>
		public static bool IsOrderOnly(this IIdentifiable<string> identifiable)
		{
			return SolutionGraphHelper.IsOrderOnly(identifiable);
		}

		/// <summary>
		/// See <see cref="IdentifiableAssociationHelper.GetGraphPathProperties"/>.
		/// </summary>
		public static IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> GetGraphPathProperties(this IdentifiableAssociation association)
		{
			return IdentifiableAssociationHelper.GetGraphPathProperties(association);
		}
	}
}
