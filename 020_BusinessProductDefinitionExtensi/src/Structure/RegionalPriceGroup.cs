/*
 * A serializable PriceGroup subtype that adds no members, only a public constructor and a
 * deserialization constructor that forwards to the base.
 */
namespace Business.ProductDefinition.Extension.Structure
{
    using System.Diagnostics;
    using System.Runtime.Serialization;

    using Cyravex.Business.ProductDefinition.Model.Prices;

    [System.Serializable]
    [DebuggerDisplay("Type={Type}, Name={Name}, Factor={Factor}, Id={Id}")]
    public class RegionalPriceGroup : PriceGroup
    {
        public RegionalPriceGroup()
        {
        }

        protected RegionalPriceGroup(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
