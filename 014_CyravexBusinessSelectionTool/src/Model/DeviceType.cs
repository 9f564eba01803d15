using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Cyravex.Business.Model;
using JetBrains.Annotations;

namespace Cyravex.Business.SelectionTool.Model
{
    /// <summary>
    /// A device type is a type. e.g a CPU.
    /// </summary>
    [Serializable, DebuggerDisplay("Name={Name}, DeviceFamily={DeviceFamily}")]
    public class DeviceType
        : Identifiable, IProductType
    {
        /// <summary>
        /// Type is fixed to "DeviceType" for every instance. The family is stored as given, so the
        /// annotation on the parameter is the only guard against null.
        /// </summary>
        public DeviceType([NotNull] string name, [NotNull] DeviceFamily deviceFamily)
        {
            Name = name;
            DeviceFamily = deviceFamily;
            Type = "DeviceType";
        }

        /// <summary>
        /// The deserialization constructor adds nothing. Name, DeviceFamily and Type are restored
        /// only as far as the base class restores them.
        /// </summary>
        protected DeviceType(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Name is used as now ProductType
        /// </summary>
        [NotNull]
        public string ProductType => Name;
        /// <summary>
        /// The setter is private and only the public constructor assigns it, so after construction
        /// the family changes only through serialization.
        /// </summary>
        [CanBeNull]
        public DeviceFamily DeviceFamily { get; private set; }
    }
}
