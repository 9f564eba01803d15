/*
 * Abstract auto rule that sets each selected device's ConfigurationIncomplete property to false.
 * It then pushes the updated device subgraph back into the global solution graph.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Base
{
	public abstract class BaseSetConfigurationIncompleteAutoRule : BaseDeviceAutoRule
	{
		protected BaseSetConfigurationIncompleteAutoRule()
		{
			RuleType = "Auto";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			WhenResults.Add(new RuleConstraint(deviceGraph, this));
		}

		public override void Then()
		{
			foreach (var result in GetWhenResultObjects<ISolutionGraph>())
			{
				var device = GetDevice(result);

				// The property is changed on the device before the replacement, so the replaced
				// subgraph carries the new value.
				device.SetProperty(DeviceProperties.Keys.ConfigurationIncomplete, false, true);

				RuleHelper.ReplaceDeviceSubGraph(result, device, this, SolutionGraph, FactLocator);
			}
		}
	}
}
