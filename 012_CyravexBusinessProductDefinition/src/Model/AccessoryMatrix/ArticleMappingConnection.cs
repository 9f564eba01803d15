/*
 * Defines an association type that links article mappings and carries the name of an associated
 * value. The two regular constructors mark the association as shared rather than composite. The
 * deserialization constructor leaves aggregation to whatever the base restores. The value setter
 * only goes through SetPropertyValue while NotificationEnabled is true.
 */
namespace Cyravex.Business.ProductDefinition.Model.AccessoryMatrix
{
    using System;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;
    using Cyravex.Business.ProductDefinition.Model.Associations;
    using Cyravex.Graph;
    
    #pragma warning disable
    public class ArticleMappingConnection : IdentifiableAssociation
    {
        /// <summary>
        /// Both regular constructors set Shared aggregation. The typed constructor does so after
        /// the base constructor has run.
        /// </summary>
        public ArticleMappingConnection()
        {
            this.Aggregation = AggregationType.Shared;
        }

        public ArticleMappingConnection(String typeName, Boolean initializeId)
            : base(typeName, initializeId)
        {
            this.Aggregation = AggregationType.Shared;
        }

        protected ArticleMappingConnection(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #region Properties

        #region AssociatedValueName

        [Persistent]
        public String AssociatedValueName
        {
            get { return this._associatedValueName; }
            // When notifications are off, the field is written directly and SetPropertyValue is
            // skipped entirely.
            set
            {
                if (NotificationEnabled)
                {
                    this.SetPropertyValue(() => this.AssociatedValueName, value, ref this._associatedValueName);
                    return;
                }
                this._associatedValueName = value;
            }
        } private String _associatedValueName;

        #endregion AssociatedValueName

        #endregion Properties
    }
}
