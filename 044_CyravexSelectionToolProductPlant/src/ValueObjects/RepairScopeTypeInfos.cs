/*
 * A mutable set of values grouping a target scope type, a target module list name, source user
 * selection key-value pairs and two key lengths; nothing is validated or derived.
 */
using System.Collections.Generic;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects
{
	internal class RepairScopeTypeInfos
	{
		public string TargetScopeType { get; set; }
		public int PropertyKeySplitLenght { get; set; }
		public IList<KeyValuePair<string, string>> SourceUserSelection { get; set; }
		public int BasePropertyKeyLenght { get; set; }
		public string TargetModuleListName { get; set; }
	}
}
