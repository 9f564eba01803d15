/*
 * Defines an association for a dynamic option list that carries a default value and minimum and
 * maximum source values, all kept as strings. The setters always go through SetPropertyValue,
 * without a NotificationEnabled check.
 */
namespace Cyravex.Business.ProductDefinition.Model.Associations
{
    using System;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;
    using Cyravex.Graph;
    
    [Serializable]
    #pragma warning disable
    public class DynamicOptionListAssociation : IdentifiableAssociation
    {
        /// <summary>
        /// Only the parameterless constructor sets Shared aggregation; the typed constructor leaves
        /// aggregation as the base sets it.
        /// </summary>
        public DynamicOptionListAssociation()
        {
            this.Aggregation = AggregationType.Shared;
        }

        public DynamicOptionListAssociation(String typeName, Boolean initializeId)
            : base(typeName, initializeId)
        {
        }

        protected DynamicOptionListAssociation(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #region Properties

        #region DefaultValue

        /// <summary>
        /// Stored as text; nothing here parses it or checks it against the min and max values.
        /// </summary>
        [Persistent]
        public String DefaultValue
        {
            get { return this._defaultValue; }
            set { this.SetPropertyValue(() => this.DefaultValue, value, ref this._defaultValue); }
        } private String _defaultValue;

        #endregion DefaultValue

        #region OptionValueSourceMax

        /// <summary>
        /// Stored as text with no ordering check against OptionValueSourceMin.
        /// </summary>
        [Persistent]
        public String OptionValueSourceMax
        {
            get { return this._optionValueSourceMax; }
            set { this.SetPropertyValue(() => this.OptionValueSourceMax, value, ref this._optionValueSourceMax); }
        } private String _optionValueSourceMax;

        #endregion OptionValueSourceMax

        #region OptionValueSourceMin

        [Persistent]
        public String OptionValueSourceMin
        {
            get { return this._optionValueSourceMin; }
            set { this.SetPropertyValue(() => this.OptionValueSourceMin, value, ref this._optionValueSourceMin); }
        } private String _optionValueSourceMin;

        #endregion OptionValueSourceMin

        #endregion Properties
    }
}
