/*
 * Flags S7_300 devices that contain Failsafe modules although their CPU is not in the Failsafe
 * article group; the rule is of type Info. OnDeviceSelected records the device graph and the
 * device as a two-element array in WhenResults. Then reads each pair back and turns it into a
 * constraint violation in which the device is both parent and object. When limits IterateDevices
 * to devices whose DeviceTypeId is S7_300.
 */
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using System;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
	/// <summary>
	/// Regel überprüft, ob in einem Failsafe-Device auch Failsafe-Module verwendet werden.
	/// </summary>
	public class MixedStandardAndFailsafeModulesRule : PureBaseDeviceRule
	{
		public MixedStandardAndFailsafeModulesRule()
		{
			RuleType = "Info";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);
			if (null == device)
			{
				return;
			}
			// Only the first plugged module of the Cpu article group decides the case; any further
			// CPUs are not looked at.
			var cpu = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Cpu", deviceGraph, ProductService).FirstOrDefault();
			if (cpu == default(Module))
			{
				// Wissensstand: Ohne CPU (kommende Eigenschaft) kann man nicht zuverlässig eruieren, ob es sich um ein Failsafe-Device handelt.
				return;
			}
			if (ProductService.IsMemberOfArticleGroup(cpu.Mlfb, "Failsafe"))
			{
				return;
			}
			var failsafeModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Failsafe", deviceGraph, ProductService);
			if (!failsafeModules.Any())
			{
				return;
			}

			// The order graph, device is what Then expects as resultData[0] and resultData[1];
			// arrays of any other length or type are skipped there.
			WhenResults.Add(new RuleConstraint(new object[]{deviceGraph, device}, this));
		}

		public override void Then()
		{
			base.Then();
			foreach(object[] resultData in GetWhenResultObjects<object[]>())
			{
				if(resultData.Length == 2)
				{
					ISolutionGraph graph = resultData[0] as ISolutionGraph; 
					Device owningDevice = resultData[1] as Device;
					
					if(graph != null && owningDevice != null)
					{
						ConstraintViolations.Add(new RuleConstraintViolation()	{ 
							Parent = owningDevice, 
							Object = owningDevice, 
							InvolvedObjects = new object[]{graph, owningDevice},
							Rule = this});
					}
				}
			}
			
		}

		public override bool When()
		{
			if (!base.When())
			{
				return false;
			}

			return IterateDevices(d => "S7_300" == d.DeviceTypeId);
		}
	}
}
