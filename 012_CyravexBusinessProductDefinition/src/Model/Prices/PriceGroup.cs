using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;

namespace Cyravex.Business.ProductDefinition.Model.Prices
{
    /// <summary>
    ///     Represents a price group.
    /// </summary>
    [DebuggerDisplay("Id={Id}, Name={Name}, isHeadquarter={isHeadquarter}, Factor={Factor}, Note={Note}, HexColor={HexColor}")]
    [Serializable]
    public class PriceGroup : DeliveryElement
    {
        #region Fields

        private double _factor;
        private bool _isHeadquarter;

        private string _note;
        /// <summary>
        /// Used only when a constructor does not pass a colour. The constructors taking hexColor
        /// overwrite it, even with null.
        /// </summary>
        private string _hexColor="#FFFF0000";

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="PriceGroup" /> class.
        /// </summary>
        public PriceGroup()
        {
            // The field starts at 0. Each constructor therefore sets Factor to 1, except the
            // subclass constructor, which takes the factor it is given, and the deserialization
            // constructor, which keeps the stored factor.
            Factor = 1d;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="PriceGroup" /> class.
        /// </summary>
        /// <param name="name">The name of the MLFB.</param>
        /// <param name="note">The note of the MLFB.</param>
        /// <param name="isHeadquarter">if set to <c>true</c> [is headquarter].</param>
        /// <param name="hexColor">Color as hex value.</param>
        public PriceGroup(string name, string note, bool isHeadquarter, string hexColor)
            : base(name, typeof (PriceGroup).Name, true)
        {
            Name = name;
            Note = note;
            IsHeadquarter = isHeadquarter;
            HexColor = hexColor;
            Factor = 1d;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="PriceGroup" /> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected PriceGroup(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The base deserialization constructor has already restored the stored Factor.
        }

        public PriceGroup(string name, bool initializeId)
            : base(name, typeof (PriceGroup).Name, initializeId)
        {
            Factor = 1d;
        }

        /// <summary>
        /// For derived types: the caller supplies the type name and the factor, and the factor is
        /// not forced to 1.
        /// </summary>
        protected PriceGroup(string name, double factor, string note, bool isHeadquarter, string hexColor, string typeName)
            : base(name, typeName, true)
        {
            Name = name;
            Factor = factor;
            Note = note;
            IsHeadquarter = isHeadquarter;
            HexColor = hexColor;
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets or sets the factor of the MLFB.
        /// </summary>
        /// <value>The factor.</value>
        [Persistent]
        public double Factor
        {
            get { return _factor; }
            set { SetPropertyValue(() => Factor, value, ref _factor); }
        }

        /// <summary>
        /// Any string is accepted. The format is not checked here.
        /// </summary>
        [Persistent]
        public string HexColor
        {
            get { return _hexColor; }
            set { SetPropertyValue(() => HexColor, value, ref _hexColor); }
        }


        /// <summary>
        ///     Gets or sets a value indicating whether this instance is the headquarter.
        /// </summary>
        /// <value><c>true</c> if this instance is the headquarter; otherwise, <c>false</c>.</value>
        [Persistent]
        public bool IsHeadquarter
        {
            get { return _isHeadquarter; }
            set { SetPropertyValue(() => IsHeadquarter, value, ref _isHeadquarter); }
        }

        /// <summary>
        ///     Gets or sets the note.
        /// </summary>
        /// <value>The note.</value>
        [Persistent]
        public string Note
        {
            get { return _note; }
            set { SetPropertyValue(() => Note, value, ref _note); }
        }

        #endregion
    }
}
