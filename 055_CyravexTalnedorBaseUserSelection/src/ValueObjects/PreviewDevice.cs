/*
 * Immutable preview of a device with its articles, plus an optional parent name.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects
{
	[DebuggerDisplay("Name={" + nameof(DeviceName) + "}, DeviceType={" + nameof(DeviceType) + "}")]
	public class PreviewDevice
	{
		public PreviewDevice(string deviceType, string deviceName, IEnumerable<PreviewArticle> articles, string parentName)
		{
			Articles = articles;
			ParentName = parentName;
			DeviceName = deviceName;
			DeviceType = deviceType;
		}

		/// <summary>
		/// Devices built through this overload start with a null ParentName.
		/// </summary>
		public PreviewDevice(string deviceType, string deviceName, IEnumerable<PreviewArticle> articles)
			: this(deviceType, deviceName, articles, null) {}

		public IEnumerable<PreviewArticle> Articles { get; private set; }

		public string DeviceName { get; private set; }

		public string DeviceType { get; private set; }

		/// <summary>
		/// The only settable member, so a parent name can be assigned after construction.
		/// </summary>
		public string ParentName { get; set; }
	}
}
