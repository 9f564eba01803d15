/*
 * Raises an Error when the first CPU plugged in the device's racks has a true NeedHeatsink
 * property and slot 1 of the first rack holds any article.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
	public class NoPsWithHeatsinkRule : BaseDeviceRuleS71500
	{
		public NoPsWithHeatsinkRule()
		{
			RuleType = "Error";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);
			var rack = DeviceHelper.GetRacks(deviceGraph, device).FirstOrDefault();

			if (null == rack)
			{
				return;
			}

			// Only the first CPU found is considered; devices without a rack or without a CPU are
			// skipped.
			var module = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).FirstOrDefault(x => ProductService.IsMemberOfArticleGroup(x.Mlfb, "Cpu"));

			if (null == module)
			{
				return;
			}

			var needHeatSink = ProductService.GetArticlePropertyValue(module.Mlfb, "NeedHeatsink").AsBool();

			if (!needHeatSink)
			{
				return;
			}

			// Slot 1 is looked up by position, and only in the first rack.
			var slot = RackHelper.GetSlot(deviceGraph, rack, 1);
			var articles = SlotHelper.GetArticles(deviceGraph, slot);

			if (articles.Any())
			{
				ConstraintViolations.Add(new RuleConstraintViolation
				{
					Object = device,
					Rule = this
				});
			}
		}

		public override bool When()
		{
			return base.When() && IterateDevices(d => "S7_1500" == d.DeviceTypeId);
		}
	}
}
