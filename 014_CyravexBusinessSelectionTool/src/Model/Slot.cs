namespace Cyravex.Business.SelectionTool.Model
{
    using System;
    using System.Diagnostics;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// A slot.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("Type={Type}, SlotPositionInRack={SlotPositionInRack}, Name={Name}, " +
        "Source(Id={Source.Id}, Name={Source.Name}, Type={Source.Type}), Target(Id={Target.Id}, " +
        "Name={Target.Name}, Type={Target.Type})")]
    public class Slot : IdentifiableAssociation
    {
        private int _slotPositionInRack;
        private int _slotTypeId;
        /// <summary>
        /// Slots start enabled and visible; IsEnabled is not persistent and is true again after
        /// deserialization.
        /// </summary>
        private bool _isEnabled = true;
        private bool _visible = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="Slot"/> class.
        /// </summary>
        public Slot()
        {
            this.Type = "Slot";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Slot"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected Slot(SerializationInfo info,
                       StreamingContext context)
            : base(info, context)
        {
            if (null == info)
            {
                throw new ArgumentNullException("info");
            }

            // IsEnabled is not restored here, so a deserialized slot is always enabled.
            this.SlotPositionInRack = info.GetInt32("SlotPositionInRack");
            this.SlotTypeId = info.GetInt32("SlotTypeId");
            this.Visible = info.GetBoolean("Visible");
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                var oldValue = _isEnabled;
                _isEnabled = value;
                // Only in-memory state; it is neither tagged Persistent nor written in
                // GetObjectData.
                this.NotifyPropertyChanged(() => IsEnabled, oldValue);
            }
        }

        /// <summary>
        /// Gets or sets the slot position in rack.
        /// </summary>
        /// <value>The slot position in rack.</value>
        [Persistent]
        public int SlotPositionInRack
        {
            get { return _slotPositionInRack; }
            set
            {
                var oldValue = _slotPositionInRack;
                _slotPositionInRack = value;
                this.NotifyPropertyChanged(() => SlotPositionInRack, oldValue);
            }
        }

        /// <summary>
        /// Gets or sets the slot type id.
        /// </summary>
        /// <value>The slot type id.</value>
        [Persistent]
        public int SlotTypeId
        {
            get { return _slotTypeId; }
            set
            {
                var oldValue = _slotTypeId;
                _slotTypeId = value;
                this.NotifyPropertyChanged(() => SlotTypeId, oldValue);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if visible; otherwise, <c>false</c>.
        /// </value>
        [Persistent]
        public bool Visible
        {
            get { return _visible; }
            set
            {
                var oldValue = _visible;
                _visible = value;
                this.NotifyPropertyChanged(() => Visible, oldValue);
            }
        }

        /// <summary>
        /// Creates a copy of the instance.
        /// </summary>
        /// <returns>
        /// A copy of the instance.
        /// </returns>
        public override object Clone()
        {
            // The parameterless constructor sets only Type; position, type id and visibility come
            // from CopyPropertiesTo.
            var slot = new Slot();
            this.CopyPropertiesTo(slot);
            return slot;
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

            // Writes the three persistent slot values under the keys the serialization constructor
            // reads; IsEnabled is left out.
            base.GetObjectData(info, context);
            info.AddValue("SlotPositionInRack", this.SlotPositionInRack);
            info.AddValue("SlotTypeId", this.SlotTypeId);
            info.AddValue("Visible", this.Visible);
        }

        /// <summary>
        /// Updates the the slot instance with the properties from a duplicate.
        /// </summary>
        /// <param name="obj">The obj.</param>
        public void Update(object obj)
        {
            // Only a Slot or a subclass is accepted before delegating to the base update.
            var item = obj as Slot;

            if (null == item)
            {
                throw new ArgumentException("obj is not of type Slot");
            }

            base.Update(obj);
        }
    }
}
