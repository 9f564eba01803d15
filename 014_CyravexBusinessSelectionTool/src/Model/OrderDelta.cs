namespace Cyravex.Business.SelectionTool.Model
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// An order delta.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("Id={Id}, Name={Name}, Mlfb={Mlfb}, Type={Type}")]
    public class OrderDelta : Article
    {
        private int _number;
        private int _numberAuto;

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderDelta"/> class.
        /// </summary>
        /// <param name="mlfb">The mlfb.</param>
        public OrderDelta(string mlfb)
            : base(mlfb)
        {
            // Marks the article as an order delta; the serialization constructor relies on the
            // base to restore this value.
            this.Type = "OrderDelta";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderDelta"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected OrderDelta(SerializationInfo info,
                             StreamingContext context)
            : base(info, context)
        {
            // Guards the reads below; the base constructor has already run with the same info
            // before this check.
            if (null == info)
            {
                throw new ArgumentNullException("info");
            }

            // The keys read here must match those written in GetObjectData, or deserialization
            // throws for a missing entry.
            this.Number = info.GetInt32("Number");
            this.NumberAuto = info.GetInt32("NumberAuto");
        }

        /// <summary>
        /// Gets or sets the number.
        /// </summary>
        /// <value>The number.</value>
        [Persistent]
        public int Number
        {
            get { return _number; }
            set
            {
                var oldValue = _number;
                _number = value;
                // Raises change notification with the previous value even when the new value is
                // equal.
                this.NotifyPropertyChanged(() => Number, oldValue);
            }
        }

        /// <summary>
        /// Gets or sets the number auto.
        /// </summary>
        /// <value>The number auto.</value>
        [Persistent]
        public int NumberAuto
        {
            get { return _numberAuto; }
            set
            {
                var oldValue = _numberAuto;
                _numberAuto = value;
                this.NotifyPropertyChanged(() => NumberAuto, oldValue);
            }
        }

        /// <summary>
        /// Gets the data that is needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/>
        /// to populate with data.</param>
        /// <param name="context">The destination for this serialization.</param>
        /// <exception cref="T:System.Security.SecurityException">
        /// The caller does not have the required permission.
        /// </exception>
        protected override void GetObjectData(SerializationInfo info,
                                              StreamingContext context)
        {
            if (null == info)
            {
                throw new ArgumentNullException("info");
            }

            // Base data is written first so that Number and NumberAuto sit alongside the inherited
            // entries under their own keys.
            base.GetObjectData(info, context);
            info.AddValue("Number", this.Number);
            info.AddValue("NumberAuto", this.NumberAuto);
        }

        /// <summary>
        /// Creates a copy of the instance.
        /// </summary>
        /// <returns>
        /// A copy of the instance.
        /// </returns>
        public override object Clone()
        {
            // Only the Mlfb is passed to the constructor; Number and NumberAuto reach the clone
            // only if CopyPropertiesTo carries them.
            var orderDelta = new OrderDelta(this.Mlfb);
            this.CopyPropertiesTo(orderDelta);
            return orderDelta;
        }

        /// <summary>
        /// Updates the the order delta instance with the properties from a duplicate.
        /// </summary>
        /// <param name="obj">The obj.</param>
        public void Update(object obj)
        {
            // Rejects anything that is not an OrderDelta or a subclass, so a plain Article cannot
            // overwrite an order delta.
            var item = obj as OrderDelta;

            if (null == item)
            {
                throw new ArgumentException("obj is not of type OrderDelta");
            }

            base.Update(obj);
        }

        /// <summary>
        /// Strings constants for type save naming.
        /// </summary>
        public struct PropertyNames
        {
            /// <summary>
            /// Property: <see cref="OrderDelta.Number"/>
            /// </summary>
            public const string Number = "Number";

            /// <summary>
            /// Property: <see cref="OrderDelta.NumberAuto"/>
            /// </summary>
            public const string NumberAuto = "NumberAuto";

            /// <summary>
            /// Property: Order
            /// </summary>
            public const string Order = "Order";
        }
    }
}
