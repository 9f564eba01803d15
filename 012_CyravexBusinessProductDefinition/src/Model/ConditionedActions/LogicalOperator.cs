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
    [DebuggerDisplay("Operator={Operator}")]
    public partial class LogicalOperator : global::Cyravex.Business.ProductDefinition.Model.BaseObjects.InputElement
    {

        /// <summary>
        /// Holds a LogicalOperators value. Unlike the Expression types, this class has no
        /// GetOperator/SetOperator pair and does not implement ISorting.
        /// </summary>
        [PersistentAttribute]
        public LogicalOperators Operator
        {
            get { return _operator; }
            set
            {
                SetPropertyValue(() => Operator, value, ref _operator);
            }
        }

        #region meta_business_inlines

        public LogicalOperator() { }
        public LogicalOperator(string typeName, bool initializeId) : base(typeName, initializeId) { }

        /// <summary>
        /// Runs the parameterless constructor, then assigns Operator through the setter, so
        /// SetPropertyValue sees the change.
        /// </summary>
        public LogicalOperator(LogicalOperators op) : this()
        {
            Operator = op;
        }

        /// <summary>
        /// Serialization constructor that defers to the base type.
        /// </summary>
        protected LogicalOperator(SerializationInfo info, StreamingContext context) : base(info, context) { }

        #endregion

    }
}
