// WARNING: Don't modify! THis file is generated.
// $codegen at 2016-08-31 16:10:25Z

using System;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Graph;

namespace Cyravex.Business.ProductDefinition.Model.ConditionedActions
{
    /// <summary>Persistent Object for Template. This object is auto-generated; its relationships cannot be changed.</summary>
    [Serializable]
    public partial class TemplateInstanceIndexOperand : global::Cyravex.Business.ProductDefinition.Model.ConditionedActions.Operand
    {

        /// <summary>
        /// Nullable index. The constructors that take no index explicitly set it to null.
        /// </summary>
        [PersistentAttribute]
        public int? TemplateInstanceIndex
        {
            get { return _templateInstanceIndex; }
            set
            {
                SetPropertyValue(() => TemplateInstanceIndex, value, ref _templateInstanceIndex);
            }
        }

        #region meta_business_inlines

        /// <summary>
        /// Assigns null explicitly after the base constructor runs, routing it through
        /// SetPropertyValue.
        /// </summary>
        public TemplateInstanceIndexOperand(OperandPositions position) : base(position) { TemplateInstanceIndex = null; }
        public TemplateInstanceIndexOperand(OperandPositions position, string typeName, bool initializeId) : base(position, typeName, initializeId) { TemplateInstanceIndex = null; }
        public TemplateInstanceIndexOperand(OperandPositions position, string constantValue) : base(position, constantValue) { TemplateInstanceIndex = null; }
        /// <summary>
        /// Unlike the other constructors, this one does not assign TemplateInstanceIndex.
        /// </summary>
        protected TemplateInstanceIndexOperand(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// The int is stored in the nullable property, so an index of 0 is kept as 0, distinct from
        /// the null no-index state.
        /// </summary>
        public TemplateInstanceIndexOperand(OperandPositions position, int templateInstanceIndex) : base(position)
        {
            TemplateInstanceIndex = templateInstanceIndex;
        }

        #endregion

    }
}
