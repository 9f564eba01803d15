/*
 * A ChangeSetRoot that lists its SinglePrice items through outgoing aggregation edges.
 */
namespace Business.ProductDefinition.Extension.Structure
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.Serialization;

    using Cyravex.FrameworkExtension.Graph;

    using Cyravex.Graph;

    [System.Serializable]
    [DebuggerDisplay("Type={Type}")]
    public class Prices : ChangeSetRoot
    {
        public Prices()
        {
        }

        protected Prices(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Leaves out targets of other types and edges of other aggregation types. For a Prices
        /// node with aggregation edges to two SinglePrice nodes and one other node, two items come
        /// back.
        /// </summary>
        public IEnumerable<SinglePrice> AllPrices
        {
            get
            {
                return
                    this.GetOutgoingEdges(AggregationType.Aggregation)
                        .Where(edge => edge.Target is SinglePrice)
                        .Select(item => item.Target)
                        .OfType<SinglePrice>();
            }
        }
    }
}
