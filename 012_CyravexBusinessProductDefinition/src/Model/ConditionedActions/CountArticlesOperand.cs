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
    [DebuggerDisplay("Operand sum article counts where mlfb like {ConstantValue}, Expression={Source.Id}")]
    public partial class CountArticlesOperand : global::Cyravex.Business.ProductDefinition.Model.ConditionedActions.Operand
    {

        #region meta_business_inlines

        /// <summary>
        /// Adds no state of its own. The position constructors reach Operand.Initialize, which sets
        /// Composition aggregation. The serialization constructor does not, so those values come
        /// from stored state.
        /// </summary>
        public CountArticlesOperand(OperandPositions position) : base(position) { }
        public CountArticlesOperand(OperandPositions position, string typeName, bool initializeId) : base(position, typeName, initializeId) { }
        public CountArticlesOperand(SerializationInfo info, StreamingContext context) : base(info, context) { }

        #endregion

    }
}
