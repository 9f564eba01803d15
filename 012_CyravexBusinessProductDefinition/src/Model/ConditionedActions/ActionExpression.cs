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
    public partial class ActionExpression : global::Cyravex.Business.ProductDefinition.Model.ConditionedActions.Expression
    {

        /// <summary>
        /// Operator stored as an ActionOperators value. GetOperator and SetOperator expose it as
        /// System.Enum for code that works on the abstract Expression.
        /// </summary>
        [PersistentAttribute]
        public ActionOperators Operator
        {
            get { return _operator; }
            set
            {
                SetPropertyValue(() => Operator, value, ref _operator);
            }
        }

        #region meta_business_inlines

        public ActionExpression() { }
        public ActionExpression(string typeName, bool initializeId) : base(typeName, initializeId) { }
        protected ActionExpression(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Boxes the typed Operator as Enum, meeting the abstract contract declared on Expression.
        /// </summary>
        public override Enum GetOperator() { return Operator; }
        /// <summary>
        /// Only an ActionOperators value is accepted. Any other enum, or null, is silently ignored
        /// and Operator keeps its old value; for example, passing a CompareOperators member changes
        /// nothing.
        /// </summary>
        public override void SetOperator(Enum enumerator) { if (enumerator is ActionOperators) Operator = (ActionOperators)enumerator; }

        #endregion

    }
}
