/*
 * A ChangeSetRoot whose AllInputElementProperties lists the InputElementProperties reached over
 * its outgoing aggregation edges.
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
    public class InputElements : ChangeSetRoot
    {
        public InputElements()
        {
        }

        protected InputElements(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Skips edges of other aggregation types and targets of other types. Both Where and OfType
        /// filter by type, so the result holds only InputElementProperties.
        /// </summary>
        public IEnumerable<InputElementProperties> AllInputElementProperties
        {
            get
            {
                return
                    this.GetOutgoingEdges(AggregationType.Aggregation)
                        .Where(edge => edge.Target is InputElementProperties)
                        .Select(item => item.Target)
                        .OfType<InputElementProperties>();
            }
        }
    }
}
