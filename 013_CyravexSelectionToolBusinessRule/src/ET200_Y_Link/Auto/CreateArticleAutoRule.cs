/*
 * Adds a base module to each Y_LINK device that has no modules yet. When selects devices by type
 * id, and OnDeviceSelected queues a graph-and-device pair for each qualifying device. Then looks
 * up the type's "BasicMlfb" article property and creates a module from it, copying the device's
 * order flag. It adds the module to the global solution graph, sets its network interfaces and
 * ports, and replaces the device subgraph. Devices whose type lacks that property are skipped, and
 * MarkAsDone runs in every case.
 */
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Rule;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ET200_Y_Link.Auto
{
	public class CreateArticleAutoRule : BaseDeviceAutoRule
	{
		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);
			if (null == device)
			{
				return;
			}

			// A device with any module is skipped, so a repeated run does not add a second base
			// module.
			if (deviceGraph.GetModules(device).Any())
			{
				return;
			}

			// Then unpacks this pair by position: index 0 must be the graph and index 1 the
			// device.
			WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device }, this));
		}

		/// <summary>
		/// Executes when the Rule consequence (then) has been established
		/// </summary>
		public override void Then()
		{
			var resultPairs = GetWhenResultObjects<object[]>();

			var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
			foreach (var resultPair in resultPairs)
			{
				// Entries of another length, or whose items have the wrong types, are skipped
				// rather than raising an error.
				if (resultPair.Length == 2)
				{
					var deviceGraph = resultPair[0] as ISolutionGraph;
					var device = resultPair[1] as Device;

					if (null != deviceGraph && null != device)
					{
						var basicMlfb = ProductService.GetArticlePropertyValue(device.DeviceTypeId, "BasicMlfb");
						if (!basicMlfb.IsNull)
						{
							var module = SolutionFactory.CreateModule(basicMlfb.AsString());
							module.IsOrder = device.IsOrder;

							solutionGraph.AddArticle(device, module);

							module.SetNetworkInterfacesAndPortsToArticle(solutionGraph, ProductService);
							
							RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
						}
					}
				}
			}

			MarkAsDone<CreateArticleAutoRule>();
		}

		/// <summary>
		/// Checks the conditions of a Rule (when).
		/// </summary>
		public override bool When()
		{
			if (!base.When())
			{
				return false;
			}

			return IterateDevices(d => "Y_LINK" == d.DeviceTypeId);
		}
	}
}
