/*
 * Announces removed devices, accepting a sequence or separate arguments, and exposes them again
 * filtered to the Device type.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
	public class DevicesRemovedMessage : IdentifiableRemovedMessage
	{
		public DevicesRemovedMessage(object sender, IEnumerable<Device> devices)
			: base(sender, devices)
		{
		}

		public DevicesRemovedMessage(object sender, params Device[] devices)
			: base(sender, devices)
		{
		}

		/// <summary>
		/// OfType skips nulls and non-Device entries on every enumeration.
		/// </summary>
		public IEnumerable<Device> Devices => Identifiables.OfType<Device>();
	}
}
