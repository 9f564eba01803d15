/*
 * Defines an association that records a mapping mode. The mode is persisted and assigned through
 * SetPropertyValue.
 */
namespace Cyravex.Business.ProductDefinition.Model.Associations
{
    using System;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;
    
    [Serializable]
    #pragma warning disable
    public class MappingAssociation : IdentifiableAssociation
    {
        public MappingAssociation()
        {
        }

        /// <summary>
        /// The only constructor that assigns the mode. The others leave it at the enum's default
        /// value.
        /// </summary>
        public MappingAssociation(MappingAssociationModes mode)
        {
            this.MappingAssociationMode = mode;
        }

        public MappingAssociation(String typeName, Boolean initializeId)
            : base(typeName, initializeId)
        {
        }

        protected MappingAssociation(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #region Properties

        #region MappingAssociationMode

        /// <summary>
        /// Persisted; assignments go through SetPropertyValue like most of the model's properties.
        /// </summary>
        [Persistent]
        public MappingAssociationModes MappingAssociationMode
        {
            get { return this._mappingAssociationMode; }
            set { this.SetPropertyValue(() => this.MappingAssociationMode, value, ref this._mappingAssociationMode); }
        } private MappingAssociationModes _mappingAssociationMode;

        #endregion MappingAssociationMode

        #endregion Properties
    }
}
