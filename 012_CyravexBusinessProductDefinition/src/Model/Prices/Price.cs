namespace Cyravex.Business.ProductDefinition.Model.Prices
{
    using Cyravex.Business.ProductDefinition.Attributes;
    using Cyravex.Business.ProductDefinition.Model.BaseObjects;
    using System;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    /// <summary>
    /// Class description
    /// </summary>
    [Serializable]
    [DebuggerDisplay("Id={Id}, Name={Name}, PriceType={PriceType}, PriceCents={PriceCents}, CurrentPriceCents={CurrentPriceCents}, IsCalculated={IsCalculated}, Currency={Currency}")]
    public class Price : DeliveryElement
    {
        private long _currentPriceCents;
        private long _priceCents;
        private bool _isCalculated;

        /// <summary>
        /// Initializes a new instance of the <see cref="Price" /> class.
        /// </summary>
        /// <param name="priceCents">The price cents.</param>
        /// <param name="priceType">Type of the price.</param>
        /// <param name="isCalculated">if set to <c>true</c> [is calculated].</param>
        /// <param name="currency">The currency.</param>       
        public Price(long priceCents, PriceType priceType, bool isCalculated = false, string currency = null)
            : base(typeof(Price).Name, true)
        {
            this.IsCalculated = isCalculated;
            // A null currency falls back to "Euro". An empty string is kept as given.
            this.Currency = currency ?? "Euro";
            this.PriceType = priceType;
            this.PriceCents = priceCents;
            // The current price starts equal to the base price. Later changes to either one do not
            // update the other.
            this.CurrentPriceCents = priceCents;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:System.Object" /> class.
        /// </summary>
        protected Price(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Price"/> class.
        /// </summary>
        /// <param name="typeName">Name of the type.</param>
        /// <param name="initializeId">if set to <c>true</c> [initialize identifier].</param>
        public Price(string typeName, bool initializeId)
            : base(String.Empty, typeName, initializeId)
        {
        }

        /// <summary>
        /// Gets or sets the currency.
        /// </summary>
        /// <value>
        /// The currency.
        /// </value>
        [Persistent]
        public string Currency { get; set; }
        /// <summary>
        /// Gets or sets the current price cents.
        /// </summary>
        /// <value>
        /// The current price cents.
        /// </value>
        [Persistent(false),Variable]
        public long CurrentPriceCents
        {
            get { return _currentPriceCents; }
            // This is a plain setter, unlike PriceCents. The property is marked Variable and is
            // not persisted.
            set { _currentPriceCents = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is calculated.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is calculated; otherwise, <c>false</c>.
        /// </value>
        public bool IsCalculated
        {
            get { return _isCalculated; }
            // IsCalculated carries no Persistent attribute, unlike the other stored values of a
            // price.
            set { _isCalculated = value; }
        }
        /// <summary>
        /// Gets or sets the price cents.
        /// </summary>
        /// <value>
        /// The price cents.
        /// </value>
        [Persistent]
        public long PriceCents
        {
            get { return _priceCents; }
            set { this.SetPropertyValue(() => this.PriceCents, value, ref this._priceCents); }
        }

        /// <summary>
        /// Gets the price in euro.
        /// </summary>
        /// <value>
        /// The price in euro.
        /// </value>
        public double PriceInEuro
        {
            // This is derived from CurrentPriceCents, not PriceCents, by dividing by 100. For
            // example, 12345 cents gives 123.45. The result is a double, so very large cent
            // amounts lose exactness.
            get { return CurrentPriceCents / 100.0; }
        }

        /// <summary>
        /// Gets or sets the type of the price.
        /// </summary>
        /// <value>
        /// The type of the price.
        /// </value>
        [Persistent]
        public PriceType PriceType { get; set; }
    }
}
