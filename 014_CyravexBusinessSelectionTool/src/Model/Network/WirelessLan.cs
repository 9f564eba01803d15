using System;
using System.Runtime.Serialization;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Collections.Generic;
using Cyravex.ComponentModel;

namespace Cyravex.Business.SelectionTool.Model.Network
{
	/// <summary>
	/// A Wireless LAN network object.
	/// </summary>
	[Serializable]
	public class WirelessLan : Identifiable, ITransmissionMedium
	{
		#region Fields

		/// <summary>
		/// Vertical position in the networking view; null means no position has been stored yet.
		/// </summary>
		private double? _networkingPositionY;
		private bool _networkingVisibility;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="WirelessLan"/> class.
		/// </summary>
		public WirelessLan()
		{
			Type = "WirelessLan";
			// New instances start visible. Deserialized instances skip this constructor, so the
			// value comes from the serialization data.
			NetworkingVisibility = true;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="WirelessLan" /> class
		/// by specified serialization data.
		/// </summary>
		/// <param name="info">The serialization data.</param>
		/// <param name="context">The streaming context.</param>
		protected WirelessLan(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			foreach( SerializationEntry entry in info )
			{
				if( entry.Name == "NetworkingPositionY" )
				{
					_networkingPositionY = (double?)info.GetValue( "NetworkingPositionY", typeof( double? ) );
				}
				else if( entry.Name == "NetworkingVisibility" )
				{
					_networkingVisibility = info.GetBoolean( "NetworkingVisibility" );
				}
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// The object data are being serialized.
		/// </summary>
		/// <param name="info">The serialization data.</param>
		/// <param name="context">The streaming context.</param>
		protected override void GetObjectData(
			SerializationInfo info,
			StreamingContext context )
		{
			if( info == null ) throw new ArgumentNullException( "info" );
			base.GetObjectData( info, context );
			info.AddValue( "NetworkingPositionY", _networkingPositionY );
			info.AddValue( "NetworkingVisibility", _networkingVisibility );
		}

		#endregion		

		#region IMedium Members

		/// <summary>
		/// Gets the medium's name.
		/// </summary>
		public string MediumName
		{
			// MediumName is an alias for Name, so setting one changes the other.
			get { return Name; }
			set { Name = value; }
		}

		#endregion

		#region Wireless-lan Specifics

		#region Public Properties

		/// <summary>
		/// Gets the network position.
		/// </summary>
		/// <value>
		/// The network position.
		/// </value>
		[Persistent]
		public double? NetworkingPositionY
		{
			get
			{
				return _networkingPositionY;
			}
			set
			{
				double? old = _networkingPositionY;
				_networkingPositionY = value;
				NotifyPropertyChanged( () => NetworkingPositionY, old );
			}
		}

		/// <summary>
		/// Gets a value indicating whether the networking
		/// appears in the 'networking' list.
		/// </summary>
		/// <value>
		/// <c>true</c> if the networking appears in the 'networking' list;
		/// otherwise, <c>false</c>.
		/// </value>
		[Persistent]
		public bool NetworkingVisibility
		{
			get { return _networkingVisibility; }
			set
			{
				bool old = _networkingVisibility;
				_networkingVisibility = value;
				NotifyPropertyChanged( () => NetworkingVisibility, old );
			}
		}

		#endregion
		#endregion

		#region ICloneable Members

		/// <summary>
		/// Creates a new object that is a copy of the existing instance.
		/// </summary>
		/// <returns>
		/// A new object that is a copy of this instance.
		/// </returns>
		public override object Clone()
		{
			// The factory creates a fresh instance, which starts visible, and CopyPropertiesTo
			// then overwrites its properties with this instance's values.
			var clone = SolutionFactory.CreateWirelessLan();
			CopyPropertiesTo( clone );
			return clone;
		}

		#endregion
	}
}
