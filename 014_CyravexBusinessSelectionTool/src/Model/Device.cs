/*
 * Represents a device as an identifiable product with a creation time, type id, order flag and
 * last write time. Each of these is raised through change notification and carried through custom
 * serialization. Every constructor, including the deserializing one, ends by creating three
 * NetworkPlacement objects bound to the device. Those placements are therefore never null after
 * construction, and they are rebuilt rather than restored. Clone goes through SolutionFactory and
 * the base property copy, and Update accepts only another Device.
 */
using System;
using System.Diagnostics;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Collections.Generic;
using Cyravex.ComponentModel;
using Cyravex.Graph;

namespace Cyravex.Business.SelectionTool.Model
{
	[Serializable]
	[DebuggerDisplay(@"Id={Id}, Name={Name}, DeviceTypeId={DeviceTypeId}, Type={Type}")]
	public class Device : Identifiable, IProduct
	{
		#region Fields

		private DateTime _creationTime;
		private string _deviceTypeId;
		private bool _isOrder;
		private DateTime _lastWriteTime;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Name, DeviceTypeId and Type are left unset here.
		/// </summary>
		public Device()
		{
			InitializeNetworkProperties();
		}

		public Device(string name, string deviceTypeId)
		{
			Name = name;
			DeviceTypeId = deviceTypeId;
			// Type and IsOrder are assigned through their setters, so they may raise change
			// notifications during construction.
			Type = "Device";
			IsOrder = false;
			InitializeNetworkProperties();
		}

		protected Device(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
			// The keys read here must match those written in GetObjectData, or deserialization
			// fails.
			CreationTime = info.GetDateTime("CreationTime");
			DeviceTypeId = info.GetString("DeviceTypeId");
			IsOrder = info.GetBoolean("IsOrder");
			LastWriteTime = info.GetDateTime("LastWriteTime");
			InitializeNetworkProperties();
		}

		#endregion Constructors

		#region Properties

		[Persistent]
		public DateTime CreationTime
		{
			get { return _creationTime; }
			set
			{
				// The previous value is captured before assignment so the notification can report
				// both the old and the new value.
				var oldValue = _creationTime;
				_creationTime = value;
				NotifyPropertyChanged(() => CreationTime, oldValue);
			}
		}

		public NetworkPlacement Dc24VoltProperties { get; private set; }

		[Persistent]
		public string DeviceTypeId
		{
			get { return _deviceTypeId; }
			set
			{
				var oldValue = _deviceTypeId;
				_deviceTypeId = value;
				NotifyPropertyChanged(() => DeviceTypeId, oldValue);
			}
		}

		[Persistent]
		public bool IsOrder
		{
			get { return _isOrder; }
			set
			{
				var oldValue = _isOrder;
				_isOrder = value;
				NotifyPropertyChanged(() => IsOrder, oldValue);
			}
		}

		[Persistent]
		public DateTime LastWriteTime
		{
			get { return _lastWriteTime; }
			set
			{
				var oldValue = _lastWriteTime;
				_lastWriteTime = value;
				NotifyPropertyChanged(() => LastWriteTime, oldValue);
			}
		}

		public NetworkPlacement LogicalNetworkProperties { get; private set; }
		public NetworkPlacement PhysicalNetworkProperties { get; private set; }

		#endregion

		#region Methods

		protected override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			base.GetObjectData(info, context);
			info.AddValue("CreationTime", CreationTime);
			info.AddValue("DeviceTypeId", DeviceTypeId);
			info.AddValue("IsOrder", IsOrder);
			info.AddValue("LastWriteTime", LastWriteTime);
		}

		void InitializeNetworkProperties()
		{
			// Each placement gets this device and a fixed network name. Calling this again
			// replaces the existing placements.
			PhysicalNetworkProperties = new NetworkPlacement(this, "PhysicalNetwork");
			LogicalNetworkProperties = new NetworkPlacement(this, "LogicalNetwork");
			Dc24VoltProperties = new NetworkPlacement(this, "Dc24Volt");
		}

		#endregion

		#region Highlander rule violations

		public string ProductType
		{
			// The product type is simply the device type id.
			get { return DeviceTypeId; }
		}

		#endregion Highlander rule violations

		#region Cloneable

		public override object Clone()
		{
			// The copy starts from the name and type id through the factory, then CopyPropertiesTo
			// fills in the remaining properties.
			Device device = SolutionFactory.CreateDevice(Name, DeviceTypeId);
			CopyPropertiesTo(device);
			return device;
		}

		#endregion

		#region Updateable

		public void Update(object obj)
		{
			// Any non-Device argument, including null, is rejected before the base update runs.
			Device d = obj as Device;
			if (d == null)
				throw new ArgumentException("obj is not of type Device");
			base.Update(obj);
		}
		#endregion
	}
}
