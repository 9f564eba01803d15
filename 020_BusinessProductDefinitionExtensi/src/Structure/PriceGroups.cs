/*
 * A ChangeSetRoot with no members beyond its public and deserialization constructors, so it can be
 * added under a ChangeSet and found by type.
 */
namespace Business.ProductDefinition.Extension.Structure
{
    using System.Diagnostics;
    using System.Runtime.Serialization;

    [System.Serializable]
    [DebuggerDisplay("Type={Type}")]
    public class PriceGroups : ChangeSetRoot
    {
        protected PriceGroups(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public PriceGroups()
        {
        }
    }
}
