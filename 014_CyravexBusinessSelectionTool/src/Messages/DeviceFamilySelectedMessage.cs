/*
 * Selection message for a device family that can also carry a project, held in its own field
 * outside the identifiable list.
 */
using System.Linq;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
	public class DeviceFamilySelectedMessage : IdentifiableSelectedMessage
	{
		private readonly Project _project;

		public DeviceFamilySelectedMessage(object sender, DeviceFamily deviceFamily, Project project)
			: base(sender, deviceFamily)
		{
			_project = project;
		}

		/// <summary>
		/// With this overload, Project stays null.
		/// </summary>
		public DeviceFamilySelectedMessage(object sender, DeviceFamily deviceFamily)
			: base(sender, deviceFamily)
		{
		}

		public Project Project => _project;

		/// <summary>
		/// The family is the first identifiable; as yields null if that entry is not a
		/// DeviceFamily.
		/// </summary>
		public DeviceFamily DeviceFamily => Identifiables.First() as DeviceFamily;
	}
}
