/*
 * Shifts a rack's modules one slot to the right, from a chosen slot up to the last filled slot
 * before the first empty one. CheckExecuteParameter requires a slot that has a device, and returns
 * false when no such gap exists. ExecuteInternal finds the same gap, moves the modules into it and
 * stamps the device's write time. ActionAfterTransactionContextAction then publishes the touched
 * slots, so it relies on ExecuteInternal having run first.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class MoveModulesRightCommand : BusinessCommand
    {
        private const string ModuleMove = "SGA.ModuleMove";
        public Slot Slot { get; set; }
        /// <summary>
        /// Set by ExecuteInternal and read when the moved-article message is published; it is null
        /// until then.
        /// </summary>
        private IEnumerable<Slot> _affectedSlots;

        protected override string CommandActionContext
        {
            get { return "Move.ModulesRight"; }
        }

        protected override void ActionAfterTransactionContextAction()
        {
            Messenger.Publish(new ArticleMovedMessage(this, _affectedSlots));
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        protected override bool CheckExecuteParameter()
        {
            if (Slot == null)
            {
                throw new CommandException("Slot not set as command parameter");
            }

            var dev = SolutionGraph.GetDevice(Slot);

            if (dev == null)
            {
                throw new CommandException("no Device for Slot");
            }

            var slots = BusinessCommandHelper.GetSlots(SolutionGraph, Slot);

            // Einschub vor dessen rechter Seite eine Lücke ist
            var lastSlotWithArticleBeforeGap = GetLastSlotWithArticleBeforGap(Slot, slots);

            // Es existiert keine Lücke
            if (lastSlotWithArticleBeforeGap == null)
            {
                return false;
            }

            return true;
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            var slotsOrdered = BusinessCommandHelper.GetSlots(SolutionGraph, Slot).ToList();

            // Einschub vor dessen rechter Seite eine Lücke ist
            var lastSlotWithArticleBeforeGap = GetLastSlotWithArticleBeforGap(Slot, slotsOrdered);

            // Module/Artikel verschieben
            _affectedSlots = MoveModulesRight(lastSlotWithArticleBeforeGap, Slot, slotsOrdered);

            // LastUpdateDate und LastUpdateTime des Gerätes setzen (bei Einschubverschiebung)
            var device = SolutionGraph.GetDevice(Slot);
            BusinessCommandHelper.UpdateLastWriteTime(SolutionGraph, device);

            var transactionContext = new TransactionContext(ModuleMove, null, null);

            return new CommandResult { TransactionContext = transactionContext, Facts = new[] { device } };
        }

        private Slot GetLastSlotWithArticleBeforGap(Slot startSlot, IEnumerable<Slot> slots)
        {
            var slotsList = slots.ToList();

            // Slot positions are used as list indices, so the list must hold each slot at the
            // index equal to its SlotPositionInRack. Example: starting at 2, with articles in
            // slots 2 and 3 and none in 4, the result is slot 3. If no slot from the start onward
            // is empty, the result is null.
            for (var i = startSlot.SlotPositionInRack; i < slotsList.Count(); i++)
            {
                if (!SolutionGraph.GetArticles(slotsList[i]).Any())
                {
                    // An empty slot at index 0 has no predecessor, so the result is null.
                    return i > 0 ? slotsList[i - 1] : null;
                }
            }
            return null;
        }

        private IEnumerable<Slot> MoveModulesRight(Slot moveStartSlot, Slot moveEndSlot, IEnumerable<Slot> slots)
        {
            var slotsList = slots.OrderBy(slot => slot.SlotPositionInRack).ToList();

            // Artikel verschieben
            var affectedSlots = new HashSet<Slot>();
            // Walks from the last filled slot back to the selected one, so each slot to the right
            // is vacated before a module is plugged into it.
            for (var i = moveStartSlot.SlotPositionInRack; i >= moveEndSlot.SlotPositionInRack; i--)
            {
                var module = SolutionGraph.GetModule(slotsList[i]);
                affectedSlots.Add(slotsList[i]);
                if (null == module)
                {
                    continue;
                }
                var modSlots = SolutionGraph.GetSlots(module).ToList();
                SolutionGraph.UnPlug(module);

                // Hinzufügen des Artikels zu den passenden Slots
                for (var freeSlot = 0; freeSlot < modSlots.Count(); freeSlot++)
                {
                    // freeSlot 0 maps to i+1, then to i, i-1 and so on, so a module covering n
                    // slots is replugged into the n slots ending one position further right.
                    // Example: a one-slot module at 3 moves to 4.
                    SolutionGraph.Plug(slotsList[i-freeSlot+1], module);
                    affectedSlots.Add(slotsList[i - freeSlot + 1]);
                }
            }

            return affectedSlots;
        }
    }
}
