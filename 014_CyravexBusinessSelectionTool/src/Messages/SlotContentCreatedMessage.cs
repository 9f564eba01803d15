using System.Linq;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
	/// <summary>
	/// Names the slot that received new content, not the content itself.
	/// </summary>
	public class SlotContentCreatedMessage : IdentifiableCreatedMessage
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="SlotContentCreatedMessage"/> class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="slot">The slot.</param>
		public SlotContentCreatedMessage(object sender, Slot slot)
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
