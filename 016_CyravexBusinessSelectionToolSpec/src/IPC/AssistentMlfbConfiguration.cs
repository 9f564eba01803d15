/*
 * Derives an MLFB string for a device type by starting from its "BasicMlfb" article property and
 * overwriting single characters. The rewrites come from MlfbConfiguration entries supplied by the
 * product-specific service, and each entry is gated by its MlfbConfigurationCondition values,
 * which are compared against the decision graph's current selection options. The product service
 * then checks the result by its relations, and the basic string is returned if that check fails.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.Services;
using Cyravex.ServiceLocation;
using Cyravex.Text;

namespace Cyravex.Business.SelectionTool.Specific.IPC
{
	public class MlfbConfiguration
	{
		public MlfbConfiguration(int priority, string mlfbValue, int mlfbPosition, System.Collections.Generic.IEnumerable<MlfbConfigurationCondition> mlfbConditions)
		{
			Priority = priority;
			MlfbValue = mlfbValue;
		    MlfbPosition = mlfbPosition;
			MlfbConditions = mlfbConditions;
		}

		public int Priority{get; private set;}
		public string MlfbValue{ get; private set; }
		/// <summary>
		/// This position is 1-based, because ConfigMlfb passes MlfbPosition - 1 to Replace.
		/// </summary>
		public int MlfbPosition { get; private set; }
		public System.Collections.Generic.IEnumerable<MlfbConfigurationCondition> MlfbConditions { get; set; }
	}

	public class MlfbConfigurationCondition
	{
		public MlfbConfigurationCondition(string selectionTypeId, string value)
		{
			SelectionTypeId = selectionTypeId;
			Value = value;
		}

		public string SelectionTypeId { get; set; }
		public string Value { get; set; }
	}

	public static class AssistentMlfbConfigurationHelper
	{
		/// <summary>
		/// return new created mlfb value  (if not possible the basic mlfb)
		/// </summary>
		public static string ConfigMlfb(string deviceType, IDecisionGraph decisionGraph, IProductService productService, string context, out string message)
		{
			var productSpecificService = ServiceLocator.Current.GetInstance<IProductSpecificService>();
			var deviceFamily = productService.GetDeviceFamily(deviceType);
			// Configurations are sorted highest priority first and every match is applied in turn,
			// so a later, lower-priority match overwrites a higher one at the same position.
			var mlfbConfList = productSpecificService.GetAssistentMlfbConfiguration(new DeviceType(deviceType, deviceFamily)).OrderByDescending(con => con.Priority);

			var result = productService.GetArticlePropertyValue(deviceType, "BasicMlfb");
			var res = result.AsString();
			foreach (var conf in mlfbConfList)
			{
				// This flag is only set true after a condition passes, so a configuration with an
				// empty condition list never applies.
				bool match = false;
				foreach (var condition in conf.MlfbConditions)
				{
					// A condition whose selection type is absent from the graph blocks the whole
					// configuration.
					var so = decisionGraph.GetSelectionOptions().FirstOrDefault(x => x.SelectionTypeId == condition.SelectionTypeId);
					if (so == null)
					{
						match = false;
						break;
					}

					string value;
					if (so is BooleanOption)
					{
						value = ((BooleanOption) so).Value;
					}
					else if (so is SpinnerOption)
					{
						value = ((SpinnerOption) so).Value;
					}
					else
					{
						throw new System.NotSupportedException("AssistentMlfbConfiguration.ConfigMlfb: NotSupported selectionOptionType " + ((SelectionNode) so).Type);
					}

					// The comparison is ordinal and case-sensitive, and an empty current value
					// fails the condition even when condition.Value is empty too.
					if (string.IsNullOrEmpty(value) || value != condition.Value)
					{
						match = false;
						break;
					}
					
					match = true;
				}

				if (match)
				{
					res = res.Replace(conf.MlfbPosition - 1, conf.MlfbValue);					
				}
			}

			// The message always comes from this check; on failure, all rewrites are discarded and
			// the basic string is returned.
			if (!productService.CheckMlfbByRelations(res, deviceType, context, out message))
			{
			    return result.AsString();
			}

			return res;
		}
	}
}
