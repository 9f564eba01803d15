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
    public partial class ProductInformationOperand : global::Cyravex.Business.ProductDefinition.Model.ConditionedActions.Operand
    {

        /// <summary>
        /// Persisted string stored as given. Unlike Operand's string properties, it is not passed
        /// through InternOrNull.
        /// </summary>
        [PersistentAttribute]
        public string AdditionalType
        {
            get { return _additionalType; }
            set
            {
                SetPropertyValue(() => AdditionalType, value, ref _additionalType);
            }
        }

        /// <summary>
        /// Persisted boolean flag, set alongside AdditionalType by the two wider constructors
        /// below.
        /// </summary>
        [PersistentAttribute]
        public bool SetIndex
        {
            get { return _setIndex; }
            set
            {
                SetPropertyValue(() => SetIndex, value, ref _setIndex);
            }
        }

        #region meta_business_inlines

        public ProductInformationOperand(OperandPositions position) : base(position) { }
        /// <summary>
        /// Takes initializeId before typeName, the reverse of the base signature, and swaps them
        /// back when chaining. Callers must use this order.
        /// </summary>
        public ProductInformationOperand(OperandPositions position, bool initializeId, string typeName) : base(position, typeName, initializeId) { }
        /// <summary>
        /// Chains to Operand(position, constantValue), so Initialize runs and the constant is
        /// interned.
        /// </summary>
        public ProductInformationOperand(OperandPositions position, string constantValue) : base(position, constantValue) { }
        protected ProductInformationOperand(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Builds on the position-only base constructor, so ConstantValue stays unset. It then
        /// assigns both extra fields through their setters.
        /// </summary>
        public ProductInformationOperand(OperandPositions position, string additionalType, bool setIndex) : base(position)
        {
            AdditionalType = additionalType;
            SetIndex = setIndex;
        }

        /// <summary>
        /// Chains to this type's constant-value constructor first, so Position, Aggregation and
        /// ConstantValue are set before AdditionalType and SetIndex are assigned.
        /// </summary>
        public ProductInformationOperand(OperandPositions position, string constantValue, string additionalType, bool setIndex) 
            : this(position, constantValue)
        {
            AdditionalType = additionalType;
            SetIndex = setIndex;
        }

        #endregion

    }
}
