// WARNING: Don't modify! THis file is generated.
// $codegen at 2016-08-31 16:10:25Z

using System;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using System.Diagnostics;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Graph;

namespace Cyravex.Business.ProductDefinition.Model.ConditionedActions
{
    /// <summary>Persistent Object for Template. This object is auto-generated; its relationships cannot be changed.</summary>
    [Serializable]
    [DebuggerDisplay("Operator={Operator}, Id={Id}, Name={Name}, Type={Type}")]
    public partial class ConditionExpression : global::Cyravex.Business.ProductDefinition.Model.ConditionedActions.Expression
    {

        /// <summary>
        /// Comparison operator held as CompareOperators, the same enum type as the nullable
        /// Comparator declared on the Expression base.
        /// </summary>
        [PersistentAttribute]
        public CompareOperators Operator
        {
            get { return _operator; }
            set
            {
                SetPropertyValue(() => Operator, value, ref _operator);
            }
        }

        #region meta_business_inlines

        public ConditionExpression() { }
        public ConditionExpression(string typeName, bool initializeId) : base(typeName, initializeId) { }

        /// <summary>
        /// Runs the parameterless constructor first, then sets Operator through its setter, so the
        /// assignment goes through SetPropertyValue.
        /// </summary>
        public ConditionExpression(CompareOperators compareOperator) : this()
        {
            Operator = compareOperator;
        }

        protected ConditionExpression(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Returns the typed Operator boxed as Enum, so shared Expression code can read it without
        /// knowing the subclass.
        /// </summary>
        public override Enum GetOperator() { return Operator; }
        /// <summary>
        /// Accepts only a CompareOperators value. Any other enum type, or null, leaves Operator
        /// unchanged and raises no error; for example, an ActionOperators member is dropped.
        /// </summary>
        public override void SetOperator(Enum enumerator) { if (enumerator is CompareOperators) Operator = (CompareOperators)enumerator; }

        #endregion

    }
}
