/*
 * Describes a preconfigured IPC as a delivery element, identified by its Mlfb string and flagged
 * as optional or not, with both values persisted. The name-based constructor fills both values and
 * marks the element for delivery.
 */
namespace Cyravex.Business.ProductDefinition.Model.Ipc
{
    using Cyravex.Business.ProductDefinition.Attributes;
    using Cyravex.Business.ProductDefinition.Model.BaseObjects;
    using System;
    using System.Diagnostics;
    using System.Runtime.Serialization;

    /// <summary>
    /// PreConfigured Ipc class
    /// </summary>
    [Serializable]
    [DebuggerDisplay("Id={Id}, Name={Name}, Mlfb={Mlfb}, IsOptional={IsOptional}")]
    public class PreConfiguredIpc : DeliveryElement
    {
        public PreConfiguredIpc(string name, string mlfb, bool isOptional)
            : base(name, typeof(PreConfiguredIpc).Name, true)
        {
            Mlfb = mlfb;
            IsOptional = isOptional;
            // Only this constructor sets Delivery to true. Instances built by the type-name or
            // serialization constructors keep whatever the base class assigns.
            Delivery = true;
        }

        public PreConfiguredIpc(string typeName, bool initializeId)
            : base(typeName, initializeId)
        {
        }

        protected PreConfiguredIpc(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        [Persistent]
        public bool IsOptional { get; set; }

        [Persistent]
        public string Mlfb { get; set; }
    }
}
