/*
 * Reports an error for articles in the "NoMotion" article group inside S7_1500, ET200_SP or
 * ET200_PRO devices, but only when motion is enabled on that device. When picks the devices
 * through IterateDevices. OnDeviceSelected asks the product service about each article in the
 * device. For every match it adds a violation naming the article, then retracts the device and its
 * graph from the fact locator.
 */
using System;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation.Motion;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Motion
{
	/// <summary>
	/// Fail if the article is disabled via motion property.
	/// </summary>
	public class ArticleDisabledViaMotionPropertiesRule : BaseDeviceRule
	{
		/// <summary>
		/// Main constructor.
		/// </summary>
		public ArticleDisabledViaMotionPropertiesRule()
		{
			RuleType = "Error";
		}

		/// <summary>
		/// Registers devices that match to this rule.
		/// </summary>
		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			Device deviceE = GetDevice(deviceGraph);

			// Devices without motion are not checked, even if they hold "NoMotion" articles.
			if(!MotionCalculationHelper.IsMotionEnabled(deviceE))
			{
				return;
			}

			var productService = FactLocator.ResolveGlobal<IProductService>();

			var articles = DeviceHelper.GetArticles<Article>(deviceGraph, deviceE);

			foreach(var article in articles)
			{
				var isMemberOf = productService.IsMemberOfArticleGroup(article.Mlfb, "NoMotion");

				if(isMemberOf)
				{
					ConstraintViolations.Add(new RuleConstraintViolation
					{
						Object = deviceE,
						Rule = this,
						InvolvedObjects = new object[]
						{
							article
						}
					});
					// The device and its graph are retracted once for each matching article, not
					// once for the whole device.
					FactLocator.Retract(deviceE);
					FactLocator.Retract(deviceGraph);
				}
			}
		}

		/// <summary>
		/// IRule implementation.
		/// </summary>
		public override Boolean When()
		{
			if (!base.When())
			{
				return false;
			}

			return IterateDevices(D => D.DeviceTypeId == "S7_1500" || D.DeviceTypeId == "ET200_SP" || D.DeviceTypeId == "ET200_PRO");
		}
	}
}
