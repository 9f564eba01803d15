using System.Runtime.Serialization;
using Cyravex.Graph;

namespace Cyravex.Business.SelectionTool.Model.Network
{
    /// <summary>
    /// A physical connection is the association between Connector and TransmissionMedium
    /// </summary>
    [System.Serializable]
    public class PhysicalConnection : IdentifiableAssociation
    {
        /// <summary>
        /// Initializes an association between a plug and a transmissionmedium (cable or accessory)
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        public PhysicalConnection(IConnector source, Identifiable target) : this()
        {
            // A source that is not Identifiable ends up as a null Source.
            Source = source as Identifiable;
            Target = target;
        }

        /// <summary>
        /// Initializes an association between a networkInterface and a transmissionmedium (cable or accessory)
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        public PhysicalConnection(INetworkInterface source, Identifiable target) : this()
        {
            Source = source as Identifiable;
            Target = target;
        }

        public PhysicalConnection()
        {
            Type = nameof(PhysicalConnection);
        }

        protected PhysicalConnection(SerializationInfo info, StreamingContext context) : base(info, context)
        {}
        #region Overrides of GraphElement

        public override object Clone()
        {
            PhysicalConnection clone;

            // The clone keeps the source kind, picking the matching constructor; any other source
            // type cannot be cloned and throws.
            if (Source is IConnector)
            {
                clone = new PhysicalConnection(Source as IConnector, Target as Identifiable);
            }
            else if (Source is INetworkInterface)
            {
                clone = new PhysicalConnection(Source as INetworkInterface, Target as Identifiable);
            }
            else
            {
                throw new System.TypeAccessException("Source");
            }
        
            CopyPropertiesTo(clone);
            return clone;
        }

        #endregion

        /// <summary>
        /// Null when the target is not a transmission medium.
        /// </summary>
        public ITransmissionMedium TransmissionMedium => Target as ITransmissionMedium;
    }
}
