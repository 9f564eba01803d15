using Cyravex.Business.ProductDefinition.Model.ConditionedActions;

namespace Cyravex.Business.ProductDefinition.Messages
{
    public class ConditionedActionAddedMessage
    {
        /// <summary>
        /// Carries the added rule action to listeners; null is not rejected, and the property may
        /// be reassigned.
        /// </summary>
        public ConditionedActionAddedMessage(ConditionedAction conditionedAction)
        {
            ConditionedAction = conditionedAction;
        }

        public ConditionedAction ConditionedAction { get; set; }
    }
}
