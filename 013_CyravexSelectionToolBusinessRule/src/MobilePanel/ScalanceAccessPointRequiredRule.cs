using System;
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.ArticleProperties.Values;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.MobilePanel
{
	/// <summary>
	/// Informs that an access point is required if the panel module has wireless interfaces.
	/// </summary>
	public class ScalanceAccessPointRequiredRule : PureBaseDeviceRule, IAcknowledgebalRule
	{
		/// <summary>
		/// Main constructor.
		/// </summary>
		public ScalanceAccessPointRequiredRule()
		{
			RuleType = "Info";
		}

		/// <summary>
		/// Registers devices that match to this rule.
		/// </summary>
		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var deviceE = GetDevice(deviceGraph);
			if(null == deviceE)
			{
				return;
			}

			// Only the first module of the device is checked for wireless interfaces.
			var module = DeviceHelper.GetModules(deviceGraph, deviceE).FirstOrDefault();

			if (null == module)
			{
				return;
			}

			var numberOfWirelessInterfaces = ProductService.GetArticlePropertyValue(module.Mlfb, "WirelessInterfaceCount");

			// A missing property is treated like zero interfaces: no info is shown.
			if (numberOfWirelessInterfaces.IsNull)
			{
				return;
			}

			if (numberOfWirelessInterfaces.NumberValueIsEqual(0))
			{
				return;
			}

			// The device name is passed for the message text.
			RuleConstraintViolation violation = new RuleConstraintViolation
			{
				Object = deviceE,
				Rule = this,
				InvolvedObjects = new object[] { deviceE.Name }
			};

			ConstraintViolations.Add(violation);
		}

		/// <summary>
		/// Marks the rule as passed.
		/// </summary>
		public override void Then()
		{
			base.Then();
			// The passed fact is inserted even when no device raised the info.
			FactLocator.Insert(new RulePassedFact<ScalanceAccessPointRequiredRule>(), this);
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
