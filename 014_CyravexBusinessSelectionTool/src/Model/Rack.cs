namespace Cyravex.Business.SelectionTool.Model
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;
    using Cyravex.Collections.Generic;
    using Cyravex.Text;

    /// <summary>
    /// A rack.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("Id={Id}, Name={Name}, Mlfb={Mlfb}, Type={Type}")]
    public class Rack : Article
    {
        /// <summary>
        /// The article type of a rack, as its <see cref="Article.Type"/> holds it.
        /// </summary>
        public const string WellKnownArticleType = IdentifiableTypes.Rack;

        private string _rackType;

        /// <summary>
        /// Initializes a new instance of the <see cref="Rack"/> class.
        /// </summary>
        /// <param name="mlfb">The mlfb.</param>
        public Rack(string mlfb)
            : base(mlfb)
        {
            this.Type = "Rack";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Rack"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected Rack(SerializationInfo info,
                       StreamingContext context)
            : base(info, context)
        {
            if (null == info)
            {
                throw new ArgumentNullException("info");
            }

            // GetString yields null when null was stored, so RackType survives a round trip
            // unchanged.
            this.RackType = info.GetString("RackType");
        }

        /// <summary>
        /// Gets or sets the type of rack.
        /// </summary>
        /// <value>The type of rack.</value>
        [Persistent]
        public string RackType
        {
            get { return _rackType; }
            set
            {
                var oldValue = _rackType;
                _rackType = value;
                this.NotifyPropertyChanged(() => RackType, oldValue);
            }
        }

        /// <summary>
        /// Read on every access from the "SlotNames" property; the result is not cached.
        /// </summary>
        public IEnumerable<string> SlotNames
        {
            get
            {
                var slotNamesString = this.Properties.GetKeyValue("SlotNames") as string;
                // A missing key or a value that is not a string gives an empty sequence instead of
                // null.
                if (null == slotNamesString)
                {
                    return Enumerable.Empty<string>();
                }

                // The string is split by the MultiValueStringToList extension.
                return slotNamesString.MultiValueStringToList();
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

            base.GetObjectData(info, context);
            info.AddValue("RackType", this.RackType);
        }

        /// <summary>
        /// Creates a copy of the instance.
        /// </summary>
        /// <returns>
        /// A copy of the instance.
        /// </returns>
        public override object Clone()
        {
            // The clone starts from the Mlfb; RackType is copied only through CopyPropertiesTo.
            var rack = new Rack(this.Mlfb);
            this.CopyPropertiesTo(rack);
            return rack;
        }

        /// <summary>
        /// Updates the the rack instance with the properties from a duplicate.
        /// </summary>
        /// <param name="obj">The obj.</param>
        public void Update(object obj)
        {
            var item = obj as Rack;

            if (null == item)
            {
                throw new ArgumentException("obj is not of type Rack");
            }

            base.Update(obj);
        }
    }
}
