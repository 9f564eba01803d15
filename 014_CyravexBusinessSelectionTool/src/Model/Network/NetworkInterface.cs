/*
 * Models one network interface of an article: address, network type, virtual flag, position in the
 * article, running mode and subnet mask. Each property setter stores the new value and then calls
 * NotifyPropertyChanged with the previous one. GetObjectData writes these six values under fixed
 * keys after the base data, and the protected constructor reads them back under the same keys, so
 * the two key lists must stay in step. Clone builds the copy through SolutionFactory from the
 * constructor arguments and then calls CopyPropertiesTo on the new instance.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Collections.Generic;
using Cyravex.ComponentModel;
using Cyravex.Graph;

namespace Cyravex.Business.SelectionTool.Model.Network
{
    [Serializable]
    [DebuggerDisplay(
        "Address={Address}, Name={Name}, NetworkType={NetworkType}, IsVirtual={IsVirtual}, PositionInArticle={PositionInArticle}, RunningMode={RunningMode}, SubnetMask={SubnetMask}, Type={Type}")]
    public class NetworkInterface : Identifiable, INetworkInterface
    {
        private string _address;
        private string _networkType;
        private string _runningMode;
        private int? _positionInArticle;
        private string _subnetMask;
        private bool _isVirtual;

		/// <summary>
		/// Type is always set to the fixed string "NetworkInterface". The other values go through
		/// the property setters, so each assignment already raises a change notification. Address,
		/// RunningMode and SubnetMask stay null until they are set.
		/// </summary>
		public NetworkInterface( string name, string networkType, int? positionInArticle, bool isVirtual = false )
		{
			Type = "NetworkInterface";
			Name = name;
			NetworkType = networkType;
			this.PositionInArticle = positionInArticle;
			this.IsVirtual = isVirtual;
		}

        /// <summary>
        /// Rebuilds an instance from serialized data. The base constructor runs first, and this
        /// constructor does not run the public one, so Type comes only from the base data.
        /// </summary>
        protected NetworkInterface(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Address = info.GetString("Address");
            IsVirtual = info.GetBoolean("IsVirtual");
            NetworkType = info.GetString("NetworkType");
            // The nullable position is read back as text. A stored null gives null or empty and
            // maps to null; a stored 3 comes back as "3" and is converted to 3.
            var positionInArticle = info.GetString("PositionInArticle");
            if (string.IsNullOrEmpty(positionInArticle))
                PositionInArticle = null;
            else
                PositionInArticle = Convert.ToInt32(positionInArticle);
            RunningMode = info.GetString("RunningMode");
            SubnetMask = info.GetString("SubnetMask");
        }

        /// <summary>
        /// A null info throws ArgumentNullException before anything is written. PositionInArticle
        /// is written as an int? and the deserialization constructor reads it back as a string.
        /// </summary>
        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            base.GetObjectData(info, context);
            info.AddValue("Address", Address);
            info.AddValue("IsVirtual", this.IsVirtual);
            info.AddValue("NetworkType", NetworkType);
            info.AddValue("PositionInArticle", PositionInArticle);
            info.AddValue("RunningMode", RunningMode);
            info.AddValue("SubnetMask", SubnetMask);
        }

        [Persistent]
        public string Address
        {
            get { return _address; }
            // The setter does not compare the new value with the old one itself. It keeps the old
            // value so the notification can carry both values. The other persistent properties
            // follow the same pattern.
            set
            {
                var old = _address;
                _address = value;
                NotifyPropertyChanged(() => Address, old);
            }
        }

        [Persistent]
        public bool IsVirtual
        {
            get { return _isVirtual; }
            set
            {
                var old = _isVirtual;
                _isVirtual = value;
                NotifyPropertyChanged( () => IsVirtual, old );
            }
        }

        [Persistent]
        public string NetworkType
        {
            get { return _networkType; }
            set
            {
                var old = _networkType;
                _networkType = value;
                NotifyPropertyChanged(() => NetworkType, old);
            }
        }

        [Persistent]
        public int? PositionInArticle
        {
            get { return _positionInArticle; }
            set
            {
                var old = _positionInArticle;
                _positionInArticle = value;
                NotifyPropertyChanged(() => PositionInArticle, old);
            }
        }

        [Persistent]
        public string RunningMode
        {
            get { return _runningMode; }
            set
            {
                var old = _runningMode;
                _runningMode = value;
                NotifyPropertyChanged(() => RunningMode, old);
            }
        }

        [Persistent]
        public string SubnetMask
        {
            get { return _subnetMask; }
            set
            {
                var old = _subnetMask;
                _subnetMask = value;
                NotifyPropertyChanged(() => SubnetMask, old);
            }
        }

        /// <summary>
        /// Name, NetworkType, PositionInArticle and IsVirtual go to the factory as constructor
        /// arguments. CopyPropertiesTo is then called on the new instance before it is returned.
        /// </summary>
        public override object Clone()
        {
            var networkInterface = SolutionFactory.CreateNetworkInterface(Name, NetworkType, PositionInArticle, IsVirtual);
            CopyPropertiesTo(networkInterface);
            return networkInterface;
        }
    }
}
