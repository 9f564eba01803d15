/*
 * Models a typed link between two components as an association whose aggregation this class always
 * sets to Hard, for new and deserialized instances alike. ConnectionType is the only value this
 * class adds to serialization, and its setter notifies with the old value.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Cyravex.Graph;

namespace Cyravex.Business.SelectionTool.Model
{
	/// <summary>
	/// Connection Model responsible for connecting 2 Components
	/// </summary>
	[Serializable]
	[DebuggerDisplay("Type={Type}, Source={Source.Id}, Target={Target.Id}, ConnectionType={ConnectionType}")]
	public class Connection : IdentifiableAssociation
	{
		/// <summary>
		/// Instantiate an <c>Connection</c>
		/// </summary>
		public Connection()
		{
			// Hard aggregation is fixed here, and no other value is assigned anywhere in this
			// class.
			Aggregation = AggregationType.Hard;
			this.Type = "Connection";
		}

		protected Connection(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			if (null == info)
				throw new ArgumentNullException(nameof(info));

			ConnectionType = info.GetString("ConnectionType");
			// Aggregation is not read from the stream; it is set to Hard again after the base
			// constructor, matching a new Connection.
			Aggregation = AggregationType.Hard;
		}

		string _connectionType;
		/// <summary>
		/// Connection Type
		/// <para>e.g. HDMI, SerialPort, Ethernet, ProfiBus, ...</para>
		/// </summary>
		[PersistentAttribute]
		public string ConnectionType
		{
			get { return _connectionType; }
			set
			{
				var oldValue = _connectionType;
				_connectionType = value;
				NotifyPropertyChanged(() => ConnectionType, oldValue);
			}
		}

        public override object Clone()
        {
            // The parameterless constructor is used, so the clone begins with Hard aggregation and
            // type "Connection" before copying.
            Connection clone = new Connection();
            CopyPropertiesTo(clone);
            return clone;
        }

		protected override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (null == info)
				throw new ArgumentNullException(nameof(info));

			base.GetObjectData(info, context);
			info.AddValue("ConnectionType", ConnectionType);
		}

        public void Update(object obj)
        {
            var updateConnection = obj as Connection;
            // A null or non-Connection argument is rejected with ArgumentException.
            if (null == updateConnection)
                throw new ArgumentException("obj is not of type Connection");

            base.Update(obj);
        }
    }
}
