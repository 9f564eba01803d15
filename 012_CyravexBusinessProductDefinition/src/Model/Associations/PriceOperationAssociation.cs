/*
 * Defines a sortable association that records a price operation and the price type it applies to.
 * The properties are plain auto-properties marked Persistent, so assigning them bypasses
 * SetPropertyValue.
 */
namespace Cyravex.Business.ProductDefinition.Model.Associations
{
    using System;
    using System.Runtime.Serialization;
    
    [Serializable]
    #pragma warning disable
    public class PriceOperationAssociation : IdentifiableAssociation, ISorting
    {
        public PriceOperationAssociation()
        {
        }

        /// <summary>
        /// Sorting defaults to 1 here, while the parameterless and typed constructors leave it at
        /// 0.
        /// </summary>
        public PriceOperationAssociation(PriceOperation operation,  PriceType priceType, Int32 sorting = 1)
        {
            this.Operation = operation;
            this.Sorting = sorting;
            this.PriceType = priceType;
        }

        public PriceOperationAssociation(String typeName, Boolean initializeId)
            : base(typeName, initializeId)
        {
        }

        protected PriceOperationAssociation(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #region Properties

        #region Operation

        /// <summary>
        /// Plain persisted auto-property; setting it does not go through SetPropertyValue.
        /// </summary>
        [Persistent]
        public PriceOperation Operation { get; set; }

        #endregion Operation

        #region PriceType

        [Persistent]
        public PriceType PriceType { get; set; }

        #endregion PriceType

        #region Sorting

        [Persistent]
        public Int32 Sorting { get; set; }

        #endregion Sorting

        #endregion Properties
    }
}
