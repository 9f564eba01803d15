/*
 * Mutable result container for a configurator run; none of its collections or the graph is
 * initialized, so each stays null until assigned.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects
{
	public class ConfiguratorResultBase
	{
		public IEnumerable<string> ErrorMessages { get; set; }

		public IEnumerable<string> WarningMessages { get; set; }

		public IEnumerable<PreviewDevice> PreviewDevices { get; set; }

		public ISolutionGraph ResultGraph { get; set; }

		public IEnumerable<Identifiable> SubGraphRoots { get; set; }

		public bool Successful { get; set; }
	}
}
