/*
 * Announces the selection of one or more slots, exposing the first slot and all slot entries.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
    public class SlotsSelectedMessage : IdentifiableSelectedMessage
    {
        /// <summary>
        /// Wraps the single slot in a list and chains to the sequence constructor.
        /// </summary>
        public SlotsSelectedMessage(object sender, Slot slot) : this(sender, new List<Slot> { slot }) { }
        public SlotsSelectedMessage(object sender, IEnumerable<Slot> slots) : base(sender, slots) {}

        public Slot Slot { get { return Identifiables.First() as Slot; } }
        public IEnumerable<Slot> Slots { get { return Identifiables.OfType<Slot>(); } }
    }
}
