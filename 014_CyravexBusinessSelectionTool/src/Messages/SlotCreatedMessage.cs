using System.Linq;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
    /// <summary>
    /// Announces a new slot, whereas SlotContentCreatedMessage announces new content in an existing
    /// slot.
    /// </summary>
    public class SlotCreatedMessage : IdentifiableCreatedMessage
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SlotCreatedMessage"/> class.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="slot">The slot.</param>
        public SlotCreatedMessage(object sender, Slot slot)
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
