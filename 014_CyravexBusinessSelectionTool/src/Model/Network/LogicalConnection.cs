/*
 * Links a network interface, held as Source, to the network it joins, held as Target; the typed
 * accessors cast those ends back and return null when an end is of another type.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Business.SelectionTool.Model.Network
{
    [Serializable]
    public class LogicalConnection : IdentifiableAssociation
    {
        public LogicalConnection()
        {
            Type = nameof(LogicalConnection);
        }

        public LogicalConnection(NetworkInterface networkInterface, Network network) : this()
        {
            Source = networkInterface;
            Target = network;
        }

        protected LogicalConnection(SerializationInfo info, StreamingContext context) : base(info, context)
        {}

        public Network Network
        {
            get { return Target as Network; }
            set
            {
                // A null network is refused with ArgumentOutOfRangeException, so the target can be
                // replaced but not cleared through this property.
                if (value == null)
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                Target = value;
            }
        }

        public NetworkInterface NetworkInterface => Source as NetworkInterface;

        #region Overrides of IdentifiableAssociation

        public override object Clone()
        {
            var clone = SolutionFactory.CreateLogicalConnection(NetworkInterface, Network);
            CopyPropertiesTo(clone);
            return clone;
        }

        #endregion
    }
}
