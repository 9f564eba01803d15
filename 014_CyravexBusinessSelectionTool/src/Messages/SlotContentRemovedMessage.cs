using System.Linq;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
	/// <summary>
	/// Names the slot whose content was removed, not the content itself.
	/// </summary>
	public class SlotContentRemovedMessage : IdentifiableRemovedMessage
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="SlotContentRemovedMessage"/> class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="slot">The slot.</param>
		public SlotContentRemovedMessage(object sender, Slot slot)
			: base(sender, slot)
		{
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Gets the slot.
		/// </summary>
		/// <value>
		/// The slot.
		/// </value>
		public Slot Slot => Identifiables.First() as Slot;

		#endregion
	}
}
