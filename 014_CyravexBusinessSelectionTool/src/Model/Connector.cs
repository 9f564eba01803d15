using System;
using System.Runtime.Serialization;
using Cyravex.Graph;

namespace Cyravex.Business.SelectionTool.Model
{
	public interface IConnector : INode
	{
		ConnectorTypes ConnectorType { get; }
	}

	/// <summary>
	/// A <see cref="Connector"/> of type antenna or plug.
	/// </summary>
	[Serializable]
	public class Connector : Identifiable, IConnector
	{
		/// <summary>
		/// Instantiates a <see cref="Connector"/>
		/// </summary>
		/// <param name="connectorType"></param>
		public Connector(string connectorType) : base()
		{
			// Only the exact, case-sensitive strings "Antenna" and "Plug" are accepted; for
			// example "antenna" throws.
			if (connectorType != "Antenna" && connectorType != "Plug")
				throw new ArgumentException("connector type is not antenna or plug.");

			switch (connectorType)
			{
				case "Antenna":
					ConnectorType = ConnectorTypes.Antenna;
					break;
				case "Plug":
					ConnectorType = ConnectorTypes.Plug;
					break;
				// Unreachable after the check above, but kept so any new accepted string must also
				// get a mapping.
				default:
					throw new Exception("unknown connector type");
			}
			this.Type = "Connector";
		}

		/// <summary>
		/// ConnectorType is read back here when present; older data without it keeps the default enum
		/// value.
		/// </summary>
		protected Connector(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			if (null == info)
				throw new ArgumentNullException(nameof(info));
			foreach (SerializationEntry entry in info)
			{
				if (entry.Name == "ConnectorType")
				{
					_connectorType = (ConnectorTypes)info.GetValue("ConnectorType", typeof(ConnectorTypes));
					break;
				}
			}
		}

        public override object Clone()
        {
            // The enum name is passed back through the factory, matching the strings the
            // constructor accepts.
            Connector clone = Model.SolutionFactory.CreateConnector(ConnectorType.ToString());
            CopyPropertiesTo(clone);
            return clone;
        }

		ConnectorTypes _connectorType;
		/// <summary>
		/// Connector Type
		/// <para>e.g. antenna or plug</para>
		/// </summary>
		[PersistentAttribute]
		public ConnectorTypes ConnectorType
		{
			get { return _connectorType; }
			// The type is fixed at construction; the private setter still raises a change
			// notification.
			private set
			{
				var oldValue = _connectorType;
				_connectorType = value;
				NotifyPropertyChanged(() => ConnectorType, oldValue);
			}
		}
		protected override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (null == info)
				throw new ArgumentNullException(nameof(info));
			base.GetObjectData(info, context);
			info.AddValue("ConnectorType", _connectorType);
		}
	}
}
