/*
 * An InputElement that pairs a price in cents with the id of a target business object. Both values
 * are persisted and written through SetPropertyValue.
 */
namespace Business.ProductDefinition.Extension.Structure
{
    using System.Diagnostics;
    using System.Runtime.Serialization;

    using Cyravex;
    using Cyravex.Business.ProductDefinition.Model.BaseObjects;

    [System.Serializable]
    [DebuggerDisplay("Type={Type}, TargetBusinessObjectId={TargetBusinessObjectId}, PriceCents={PriceCents}")]
    public class SinglePrice : InputElement
    {
        /// <summary>
        /// Stored as a long, so this field carries no fractional part.
        /// </summary>
        private long _priceCents;

        private string _targetBusinessObjectId;

        public SinglePrice()
        {
        }

        /// <summary>
        /// Internal constructor that sets both values through their properties, so each goes
        /// through SetPropertyValue in order: price first, then id.
        /// </summary>
        internal SinglePrice(long priceCents, string businessObjectId)
        {
            this.PriceCents = priceCents;
            this.TargetBusinessObjectId = businessObjectId;
        }

        protected SinglePrice(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        [Persistent]
        public long PriceCents
        {
            get
            {
                return this._priceCents;
            }
            set
            {
                this.SetPropertyValue(() => this.PriceCents, value, ref this._priceCents);
            }
        }

        /// <summary>
        /// Holds the target only as an id string, not as a graph edge.
        /// </summary>
        [Persistent]
        public string TargetBusinessObjectId
        {
            get
            {
                return this._targetBusinessObjectId;
            }
            set
            {
                this.SetPropertyValue(() => this.TargetBusinessObjectId, value, ref this._targetBusinessObjectId);
            }
        }
    }
}
