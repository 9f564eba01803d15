using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.ArticleProperties.Values;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.MobilePanel
{
	/// <summary>
	/// Add warning if a MobilePanel with cable is added without a connection box.
	/// </summary>
	public class NoConnectionBoxRule : BaseDeviceRule
	{
		/// <summary>
		/// Main constructor.
		/// </summary>
		public NoConnectionBoxRule()
		{
			RuleType = "Warning";
		}

		/// <summary>
		/// Checks if a article has a cable .
		/// </summary>
		/// <param name="panel">The article.</param>
		private Boolean HasCable(Article panel)
		{
			// A panel counts as having a cable when its wireless interface count is zero.
			return ProductService.GetPropertyValueById(panel.Mlfb, "WirelessInterfaceCount").NumberValueIsEqual(0);
		}

		private Boolean IsConnectionBox(Accessory accessory)
		{
			return ProductService.IsMemberOfArticleGroup(accessory.Mlfb, "ConnectionBox");
		}

		/// <summary>
		/// Registers devices that match to this rule.
		/// </summary>
		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			Device deviceE = GetDevice(deviceGraph);
			if (null == deviceE)
			{
				return;
			}
			// Only articles directly in the device are checked for a cable, but accessories
			// anywhere in the device count as a connection box.
			if (!DeviceHelper.GetArticlesDirectlyInDevice<Article>(deviceGraph, deviceE, true).Any(HasCable))
			{
				return;
			}
			if (DeviceHelper.GetArticles<Accessory>(deviceGraph, deviceE).Any(IsConnectionBox))
			{
				return;
			}
			// No involved objects are given, so the message refers only to the device.
			var violation = new RuleConstraintViolation
			{
				Object = deviceE,
				Rule = this
			};
			ConstraintViolations.Add(violation);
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

			return IterateDevices(D => D.DeviceTypeId == "MobilePanel");
		}
	}
}
