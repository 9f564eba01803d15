/*
 * Carries the context of one expression operand: the target object, its key and a sort position
 * set by both constructors, plus an additional type and index flag that only the longer
 * constructor sets.
 */
namespace Cyravex.Business.ProductDefinition.Model.ConditionedActions
{
    public class ExpressionOperandContext
    {
        public ExpressionOperandContext(object operandTarget, string operandKey, int sorting)
        {
            OperandTarget = operandTarget;
            OperandKey = operandKey;
            Sorting = sorting;
        }

        public ExpressionOperandContext(object operandTarget, string operandKey, int sorting, string additionalType, bool setIndex) : this(operandTarget, operandKey, sorting)
        {
            AdditionalType = additionalType;
            SetIndex = setIndex;
        }

        public string AdditionalType { get; set; }

        /// <summary>
        /// OperandRegion and TemplateInstanceIndex are set by neither constructor and stay null
        /// until assigned.
        /// </summary>
        public OperandRegions? OperandRegion { get; set; }

        public string OperandKey { get; set; }

        public object OperandTarget { get; set; }

        public bool SetIndex { get; set; } 
            
        public int Sorting { get; set; }

        public int? TemplateInstanceIndex { get; set; } 
    }
}
