/*
 * Clears the IsOrder flag on every rack of an ET200_AL device. OnDeviceSelected collects the racks
 * whose IsOrder is true. Then() sets each one to false and replaces the device subgraph so the
 * change is applied to the global solution graph, then inserts its RulePassedFact.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ET200Al.Auto
{
	public class DisableRackOrderAutoRule : BaseDeviceAutoRule
	{
		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			if (null == deviceGraph) return;

			var device = GetDevice(deviceGraph);
			if (null == device) return;

			// If no rack is flagged, no constraint is recorded and the device is left alone.
			var orderedRacks = DeviceHelper.GetRacks(deviceGraph, device).ToList().Where(rack=> rack.IsOrder).ToList();
			if (orderedRacks.Any())
				WhenResults.Add(new RuleConstraint(new object[] {deviceGraph, device, orderedRacks}, this));
		}

		public override void Then()
		{
			base.Then();

			var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

			foreach (var whenObjects in GetWhenResultObjects<object[]>())
			{
				if (whenObjects.Length == 3)
				{
					var deviceGraph = whenObjects[0] as ISolutionGraph;
					var device = whenObjects[1] as Device;
					// The rack list was stored as a List<Rack>, so this cast to IList<Rack>
					// succeeds.
					var orderedRacks = whenObjects[2] as IList<Rack>;

					if (null != deviceGraph && null != device && null != orderedRacks)
					{
						foreach (var rack in orderedRacks)
							rack.IsOrder = false;

						// Must follow the flag changes so the replaced subgraph carries the
						// cleared flags.
						RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
					}
				}
			}

			FactLocator.Insert(new RulePassedFact<DisableRackOrderAutoRule>(), this);
		}

		public override bool When()
		{
			if (!base.When()) return false;
			return IterateDevices(d => "ET200_AL" == d.DeviceTypeId);
		}
	}
}
