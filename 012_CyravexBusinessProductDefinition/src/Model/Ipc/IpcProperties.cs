namespace Cyravex.Business.ProductDefinition.Model.Ipc
{
    using Cyravex.Business.ProductDefinition.Attributes;
    using Cyravex.Business.ProductDefinition.Model.BaseObjects;
    using System;
    using System.Diagnostics;
    using System.Runtime.Serialization;

    /// <summary>
    /// Class representing the Ipc properties
    /// </summary>
    [Serializable]
    [DebuggerDisplay("Id={Id}, Name={Name}, BasicEquipment={BasicEquipment}, EuroPriceFactor={EuroPriceFactor}")]
    public class IpcProperties : DeliveryElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IpcProperties" /> class.
        /// </summary>
        /// <param name="basicEquipment">The basic equipment.</param>
        /// <param name="euroPriceFactor">The euro price factor.</param>
        public IpcProperties(string basicEquipment, double euroPriceFactor)
            : base("", typeof(IpcProperties).Name, true)
        {
            // The name passed to the base is empty and the type name is given separately. Only
            // these two values describe the instance.
            this.BasicEquipment = basicEquipment;
            // The factor is stored as given. Zero or negative values are accepted.
            this.EuroPriceFactor = euroPriceFactor;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="T:System.Object" /> class.
        /// </summary>
        protected IpcProperties(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IpcProperties"/> class.
        /// </summary>
        /// <param name="typeName">Name of the type.</param>
        /// <param name="initializeId">if set to <c>true</c> [initialize identifier].</param>
        public IpcProperties(string typeName, bool initializeId)
            : base(typeName, initializeId)
        {
        }

        /// <summary>
        /// Gets or sets the basic equipment.
        /// </summary>
        /// <value>
        /// The basic equipment.
        /// </value>
        [Persistent]
        public string BasicEquipment { get; set; }
        /// <summary>
        /// Gets or sets the euro price factor.
        /// </summary>
        /// <value>
        /// The euro price factor.
        /// </value>
        [Persistent]
        public double EuroPriceFactor { get; set; }
    }
}
