/*
 * Represents a network whose state, including its network type and its display position and
 * visibility, is kept in the inherited Properties bag under fixed string keys rather than in
 * fields, so copying or serializing the bag carries all of it. The constructor admits only types
 * listed by NetworkTypes.GetAll, and Clone goes through that same constructor, so a clone
 * re-checks the stored type.
 */
using System;
using System.Linq;
using Cyravex.Collections.Generic;
using Cyravex.Graph;

namespace Cyravex.Business.SelectionTool.Model.Network
{
    /// <summary>
    /// the network model.
    /// a network can contain a networktype which limits the connections
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("Id={Id}, NetworkType={NetworkType}, Name={Name}, NetworkingPositionY={NetworkingPositionY}, LogicalNetworkZ={LogicalNetworkZ}, NetworkingVisibility={NetworkingVisibility}")]
    public class Network : Identifiable
    {
        public Network(string networkType)
        {
            // An unknown type fails here with ArgumentException before anything is stored.
            if (!NetworkTypes.GetAll().Contains(networkType))
            {
                throw new ArgumentException(string.Format("network type {0} is invalid", networkType));
            }

            NetworkType = networkType;
            Type = nameof(Network);           
            NetworkingVisibility = true;
        }
        protected Network(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {}

        /// <exclude />
        public new void Update(Object obj)
        {
            var toUpdate = obj as Network;
            if (null == toUpdate)
            {
                throw new ArgumentException("obj is not of type Network");
            }

            base.Update(toUpdate);
        }

        #region Overrides of GraphElement

        public override object Clone()
        {
            var clone = new Network(NetworkType);
            CopyPropertiesTo(clone);

            return clone;

        }

        #endregion

        public double? NetworkingPositionY
        {
            get { return Properties.GetKeyValueAsDouble("NetworkingPositionY"); }
            set { Properties.SetKeyValue("NetworkingPositionY", value); }
        }

        public int? NetworkingPositionZ
        {
            get { return Properties.GetKeyValueAsInt32("NetworkingPositionZ"); }
            set { Properties.SetKeyValue("NetworkingPositionZ", value); }
        }

        public bool NetworkingVisibility
        {
            get
            {
                var value = Properties.GetKeyValueAsBoolean("NetworkingVisibility");
                // A missing key reads as false, so a network restored without this entry is hidden
                // even though new networks start visible.
                return value != null && value.Value;
            }
            set { Properties.SetKeyValue("NetworkingVisibility", value); }
        }
        public string NetworkType
        {
            get { return Properties.GetKeyValue("NetworkType") as string; }
            // The setter stores any string as given; only the constructor checks it against the
            // allowed types.
            set { Properties.SetKeyValue("NetworkType", value); }
        }
    }
}
