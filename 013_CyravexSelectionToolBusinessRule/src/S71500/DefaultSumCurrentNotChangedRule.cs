/*
 * Flags S7-1500 devices whose digital output modules all still carry their default sum current.
 * For each module in the DigitalOutput article group, the default is the product's
 * DigitalOutputCount times DigitalOutputCurrent, halved. That default is compared with the
 * module's SumCurrent property, and one non-null value that differs marks the device as changed.
 * An acknowledgeable Info violation is added only when at least one such module exists and none
 * was changed.
 */
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.ServiceLocation;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
	public class DefaultSumCurrentNotChangedRule : BaseDeviceRuleS71500, IAcknowledgebalRule
	{
		public DefaultSumCurrentNotChangedRule()
		{
			RuleType = "Info";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var changedSumCurrent = false;
			var digitalOutputArticlesPresent = false;
			var productService = ServiceLocator.Current.GetInstance<IProductService>();
			var device = GetDevice(deviceGraph);
			var digitalOutputArticles = DeviceHelper.GetModules(deviceGraph, device).Where(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "DigitalOutput"));

			foreach (var articleNode in digitalOutputArticles)
			{
				digitalOutputArticlesPresent = true;
				var portCount = productService.GetArticlePropertyValue(articleNode.Mlfb, "DigitalOutputCount");
				var portCurrent = productService.GetArticlePropertyValue(articleNode.Mlfb, "DigitalOutputCurrent");
				// Example: 16 outputs at 0.5 A give 8 A, which the next line halves to 4 A; a
				// SumCurrent of "4" keeps the default, while "6" counts as changed.
				var defaultSumCurrent = portCount * portCurrent;
				defaultSumCurrent /= ValueWithUnit.Create("2", Unit.Number);
				// Parsed in the default's unit so the comparison is made in one unit; a result
				// that IsNull is skipped and so counts as unchanged.
				var actualSumCurrent = ValueWithUnit.Create(articleNode.Properties.GetKeyValue("SumCurrent") as string, defaultSumCurrent.Unit);

				if (!actualSumCurrent.IsNull && actualSumCurrent != defaultSumCurrent)
				{
					changedSumCurrent = true;
				}
			}

			// The presence flag keeps devices with no digital output modules from being reported.
			if (!changedSumCurrent & digitalOutputArticlesPresent)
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
