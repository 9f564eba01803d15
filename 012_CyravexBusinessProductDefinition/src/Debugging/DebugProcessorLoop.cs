/*
 * Collects the debug records of one processor pass, identified by its loop index.
 * Conditioned-action records are created here from their inputs, while delivery-element records
 * are built elsewhere and handed in; both lists only grow. Dump writes a loop header and a count
 * summary, then each action record and each delivery-element record, and ends with a blank line.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
using Cyravex.Logging;

namespace Cyravex.Business.ProductDefinition.Debugging
{
	public class DebugProcessorLoop
	{
		private readonly List<ConditionedActionDebugInfo> _conditionedActionDebugInfos;
		private readonly List<DeliveryElementDebugInfo> _deliveryElementDebugInfos;

		public DebugProcessorLoop(int loopIndex)
		{
			LoopIndex = loopIndex;
			_conditionedActionDebugInfos = new List<ConditionedActionDebugInfo>();
			_deliveryElementDebugInfos = new List<DeliveryElementDebugInfo>();
		}

		public IEnumerable<ConditionedActionDebugInfo> ConditionedActionDebugInfos
		{
			get { return _conditionedActionDebugInfos; }
		}

		public IEnumerable<DeliveryElementDebugInfo> DeliveryElementDebugInfos
		{
			get { return _deliveryElementDebugInfos; }
		}

		/// <summary>
		/// Filters by DidChangeValue alone. These LINQ queries are lazy and run again on every
		/// read, so their counts include records added since the last read.
		/// </summary>
		public IEnumerable<ConditionedActionDebugInfo> ExecutedAndDidChangeConditionedActionDebugInfos
		{
			get { return ConditionedActionDebugInfos.Where(cadi => cadi.DidChangeValue); }
		}

		public IEnumerable<ConditionedActionDebugInfo> ExecutedConditionedActionDebugInfos
		{
			get { return ConditionedActionDebugInfos.Where(cadi => cadi.WasExecuted); }
		}

		public int LoopIndex { get; private set; }

		/// <summary>
		/// Returns the new record so the caller can keep filling its ExpressionsDebugInfo or adjust
		/// WasExecuted after it has been added.
		/// </summary>
		public ConditionedActionDebugInfo AddDebugInfoForConditionedAction(ConditionedAction conditionedAction,
			int? templateInstanceIndex, bool didChangeValue)
		{
			var cadi = new ConditionedActionDebugInfo(conditionedAction, templateInstanceIndex, didChangeValue);
			_conditionedActionDebugInfos.Add(cadi);

			return cadi;
		}

		public void AddDebugInfoForDeliveryElement(DeliveryElementDebugInfo deliveryElementDebugInfo)
		{
			_deliveryElementDebugInfos.Add(deliveryElementDebugInfo);
		}

		public void Dump(ILogger logger)
		{
			logger.Info($"=====   Loop #{LoopIndex}   =====", this);

			// The counts read changed/executed/total. For example, five records of which three
			// executed and two changed print as (2/3/5).
			logger.Info(
				$"Conditioned Actions ({ExecutedAndDidChangeConditionedActionDebugInfos.Count()}/{ExecutedConditionedActionDebugInfos.Count()}/{ConditionedActionDebugInfos.Count()}):",
				this);
			foreach (var cadi in ConditionedActionDebugInfos)
			{
				cadi.Dump(logger);
			}

			logger.Info($"Delivery Elements ({DeliveryElementDebugInfos.Count()}):", this);
			foreach (var dedi in DeliveryElementDebugInfos)
			{
                dedi.Dump(logger);
            }

			logger.Info(string.Empty, this);
		}
	}
}
