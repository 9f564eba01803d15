/*
 * Records one conditioned action in one processor loop: whether it ran, whether it changed a
 * value, which template instance it applied to, and how each of its expressions evaluated. Dump
 * writes these as indented log lines.
 */
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
using Cyravex.Logging;

namespace Cyravex.Business.ProductDefinition.Debugging
{
	public class ConditionedActionDebugInfo
	{
		public ConditionedActionDebugInfo(ConditionedAction conditionedAction, int? templateInstanceIndex, bool didChangeValue)
		{
			ConditionedAction = conditionedAction;
			TemplateInstanceIndex = templateInstanceIndex;
			DidChangeValue = didChangeValue;
			// WasExecuted starts equal to the change flag, so at construction a value change
			// counts as execution; callers may set WasExecuted on its own afterward.
			WasExecuted = didChangeValue;
			ExpressionsDebugInfo = new ExpressionsDebugInfo();
		}

		public ConditionedAction ConditionedAction { get; private set; }

		public int? TemplateInstanceIndex { get; set; }

		public bool DidChangeValue { get; set; }

		public ExpressionsDebugInfo ExpressionsDebugInfo { get; set; }

		public bool WasExecuted { get; set; }

		public void Dump(ILogger logger)
		{
			logger.Info($" + ConditionedAction #{ConditionedAction.Sorting} <{ConditionedAction.Name}>", this);
            logger.Info($"\t - WasExecuted: {WasExecuted}", this);
			logger.Info($"\t - TemplateInstanceIndex: {TemplateInstanceIndex}", this);
			logger.Info($"\t - DidChangeValue: {DidChangeValue}", this);
			ExpressionsDebugInfo.Dump(logger);
		}
	}
}
