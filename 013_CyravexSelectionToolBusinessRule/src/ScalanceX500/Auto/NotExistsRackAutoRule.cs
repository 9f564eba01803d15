using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceX500.Auto
{
	/// <summary>
	/// If not racks available
	/// </summary>
	public class NotExistsRackAutoRule : BaseDeviceAutoRule
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="NotExistsRackAutoRule"/> class.
		/// </summary>
		public NotExistsRackAutoRule()
		{
			RuleType = RuleTypes.Auto;
		}
		/// <summary>
		/// Called when a device is selected
		/// </summary>
		/// <param name="deviceGraph">Value "DeviceGraph" of type ISolutionGraph.</param>
		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);
			var racks = deviceGraph.GetRacks(device);
			// A device whose rack list is null or empty is queued for Then, which adds a rack.
			if (racks == null || !racks.Any())
			{
				WhenResults.Add(new RuleConstraint { Object = deviceGraph, Rule = this });
			}
		}

		/// <summary>
		/// Adds new facts as action
		/// </summary>
		public override void Then()
		{
			base.Then();

			var localFactLocator = FactLocator;
			var solutionGraph = localFactLocator.ResolveGlobal<ISolutionGraph>();
			IEnumerable<ISolutionGraph> devices = GetWhenResultObjects<ISolutionGraph>();
			// A template rack must be present as a fact; without one no racks are added, but the
			// done fact is still inserted.
			Rack rack = localFactLocator.Resolve<Rack>(this).FirstOrDefault();

			if (null != rack)
			{
				foreach (ISolutionGraph deviceGraph in devices)
				{
					var device = GetDevice(deviceGraph);
					var newRack = SolutionFactory.CreateRack(rack.Mlfb);
					// Every property except "Id" is copied, so the new rack keeps its own identity
					// instead of taking the template's.
					newRack.Properties.Add(rack.Properties, n => n.Key != "Id");
					newRack.ProposedOrderQuantity = 1;
					newRack.RackType = rack.RackType;
					// The new rack follows the device's order flag, so it is ordered only when the
					// device is.
					newRack.IsOrder = device.IsOrder;
					newRack.Name = rack.Name;
					DeviceHelper.AddRack(solutionGraph, device, newRack, 0);
					// The device subgraph is replaced so later rules see the rack that was just
					// added.
					RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
				}
			}

			// Inserted whether or not racks were added, because later rules wait for this fact
			// before they run.
			var ruleNotExistsRackDoneFact = new RulePassedFact<NotExistsRackAutoRule>();
			FactLocator.Insert(ruleNotExistsRackDoneFact, this);
		}

		/// <summary>
		/// Checks the conditions.
		/// </summary>
		/// <returns>
		/// true, if the rule has facts to process
		/// </returns>
		public override bool When()
		{
			if (!base.When())
			{
				return false;
			}

			return IterateDevices(d => DeviceTypes.IndustrialCommunication.ScalanceX500 == d.DeviceTypeId);
		}
	}
}
