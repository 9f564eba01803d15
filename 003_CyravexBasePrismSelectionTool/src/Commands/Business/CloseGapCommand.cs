/*
 * Closes an empty stretch of slots in a rack by moving the modules after it toward lower slot
 * positions. CanExecuteInternal allows this only when the chosen Slot is empty and some slot at a
 * higher position holds articles. ExecuteInternal first measures the gap around Slot. It then
 * finds the first slot with articles at or after Slot and the last occupied slot in the rack, and
 * shifts each module found between them back by the gap size, collecting every source and target
 * slot. Finally it updates the last write time of the Device linked to the rack and wraps the
 * changed slots in a transaction context.
 */
namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
  #region Using

  using Base.Prism.SelectionTool.Commands.Exceptions;
  using System.Collections.Generic;
  using System.Linq;
  using Cyravex.Business.SelectionTool.Messages;
  using Cyravex.Business.SelectionTool.Model;
  using Transaction;

  #endregion
  
  public class CloseGapCommand : BusinessCommand
  {
    #region Constants

    /// <summary>
    /// Name given to the transaction context built in ExecuteInternal.
    /// </summary>
    private const string GapClose = "SGA.GapClose";

    #endregion

    protected override string CommandActionContext
    {
      get
      {
        return "CloseGap";
      }
    }

    #region Properties

    /// <summary>
    /// Must be set before ExecuteInternal runs, which reads it without a null check.
    /// </summary>
    public Slot Slot { get; set; }

    #endregion

    #region Methods

    protected override void ActionAfterTransactionContextAction()
    {
      // Apparently not needed until now.
    }

    protected override bool CanExecuteInternal(object parameter)
    {
      // There is no slot, or the slot holds articles, so there is no gap at all
      if (null == Slot || SolutionGraph.GetArticles(Slot).Any())
      {
        return false;
      }

      // The scan starts at Slot's own index, which the check above proved empty, so only a higher
      // position can return true; this assumes list index equals SlotPositionInRack.
      var lstSlotsInRack = SolutionGraph.GetSlots(Slot).ToList();
      var startSlotIdx = Slot.SlotPositionInRack;
      for (var i = startSlotIdx; i < lstSlotsInRack.Count(); ++i)
      {
        if (SolutionGraph.GetArticles(lstSlotsInRack[i]).Any())
        {
          return true;
        }
      }

      return false;
    }

    protected override bool CheckExecuteParameter()
    {
      if (null == Slot)
      {
        throw new CommandException("Slot is null");
      }

      var lstSlotsInRack = SolutionGraph.GetSlots(Slot).ToList();
      var startSlot = GetFirstSlotWithArticle(Slot, lstSlotsInRack);
      var endSlot = GetLastSlotWithArticle(lstSlotsInRack);
      // Both ends are needed because the move loop runs from the first occupied slot at or after
      // Slot up to the last occupied slot in the rack.
      return null != startSlot && null != endSlot;
    }

    protected override CommandResult ExecuteInternal(object parameter)
    {
      var lstSlotsInRack = SolutionGraph.GetSlots(Slot).ToList();
      var startMoveSlot = GetFirstSlotWithArticle(Slot, lstSlotsInRack);
      var endMoveSlot = GetLastSlotWithArticle(lstSlotsInRack);
      var shiftSteps = GetShiftSteps(Slot, lstSlotsInRack);
      var changedSlots = MoveModuleToCloseGap(shiftSteps, startMoveSlot, endMoveSlot, lstSlotsInRack).ToList();

      var solutionGraph = SolutionGraph;
      var rack = solutionGraph.GetRack(Slot);
      // The solution is the first Device reached over the rack's incoming edges; its last write
      // time is updated to record the change.
      var solution = solutionGraph.GetNodesFromIncomingEdges<Device>(rack).FirstOrDefault();
      solutionGraph.UpdateLastWriteTime(solution);

      var message = new ArticleMovedMessage(this, changedSlots);
      // Both messages of the transaction context carry the same set of changed slots.
      var commandCtxt = new TransactionContext(GapClose, message, new ArticleMovedMessage(this, changedSlots));

      var cmdResult = new CommandResult();
      cmdResult.TransactionContext = commandCtxt;
      cmdResult.Facts = new[] { solution };
      return cmdResult;
    }

    /// <summary>
    /// Calculated the count of gap left of the slot including the position of the slot
    /// </summary>
    private int GapCountLeftOfSlot(int startSlotPosition, IList<Slot> slots)
    {
      // Counts the start slot and the empty slots after it, walking to higher indices until a slot
      // with articles or the end of the list.
      var pos = 0;
      for (int i = startSlotPosition; i < slots.Count; i++)
      {
        if (SolutionGraph.GetArticles(slots[i]).Any())
        {
          break;
        }
        pos++;
      }

      return pos;
    }

    /// <summary>
    /// Calculated the count of gap right of the slot including the position of the slot
    /// </summary>
    private int GapCountRightOfSlot(int startSlotPosition, IList<Slot> slots)
    {
      var pos = 0;
      // Walks toward index 0 from the start slot, counting it too, and stops at the first slot
      // with articles.
      for (var i = startSlotPosition; i >= 0; i--)
      {
        if (SolutionGraph.GetArticles(slots[i]).Any())
        {
          break;
        }
        pos++;
      }

      return pos;
    }
    
    private Slot GetFirstSlotWithArticle(Slot startSlot, IList<Slot> slots)
    {
      for (var i = startSlot.SlotPositionInRack; i < slots.Count; i++)
      {
        if (SolutionGraph.GetArticles(slots[i]).Any())
        {
          return slots[i];
        }
      }

      return null;
    }

    private Slot GetLastSlotWithArticle(IList<Slot> slots)
    {
      // The result indexes the list by the highest SlotPositionInRack among occupied slots, so
      // list order must match rack positions.
      var lastArticleOnSlotPosition = slots.Where(slot => SolutionGraph.GetArticles(slot).Any()).Max(slot => slot.SlotPositionInRack);
      return slots[lastArticleOnSlotPosition];
    }

    private int GetShiftSteps(Slot startSlot, IEnumerable<Slot> slots)
    {
      var lstSlots = slots.ToList();
      var startPos = startSlot.SlotPositionInRack;
      var gapCountRight = GapCountRightOfSlot(startPos, lstSlots);
      var gapCountLeft = GapCountLeftOfSlot(startPos, lstSlots);

      // Both counts include the start slot, so one is subtracted. Example: with index 0 occupied,
      // 1 to 3 empty, 4 occupied and Slot at 2, the downward count is 2 and the upward count is 2,
      // giving 2 - 1 + 2 = 3, the gap size.
      return gapCountLeft - 1 + gapCountRight;
    }
    
    private IEnumerable<Slot> MoveModuleToCloseGap(int shiftSteps, Slot firstShiftSlot, Slot lastShiftSlot, IEnumerable<Slot> slots)
    {
      if (0 == shiftSteps)
      {
        return Enumerable.Empty<Slot>();
      }

      // Sorting by position makes index i the slot at rack position i, which the loop bounds rely
      // on.
      var lstSlots = slots.OrderBy(slot => slot.SlotPositionInRack).ToList();
      var changedSlots = new HashSet<Slot>();

      for (var i = firstShiftSlot.SlotPositionInRack; i <= lastShiftSlot.SlotPositionInRack; i++)
      {
        var module = SolutionGraph.GetModule(lstSlots[i]);
        if (null == module)
        {
          continue;
        }

        var moduleSlots = SolutionGraph.GetSlots(module).ToList();
        // The module is unplugged once, then plugged onto one target slot for each slot it
        // occupied.
        SolutionGraph.UnPlug(module);
        for (var j = 0; j < moduleSlots.Count(); ++j)
        {
          var from = j + i;
          var fromSlot = lstSlots[from];
          // The target lies shiftSteps positions lower, and unnamed slots are skipped downward but
          // never below index 0. Example: a two-slot module at 4 with shiftSteps 3 lands on slots
          // 1 and 2 when both are named.
          var toSlotIdx = from - shiftSteps;
          while (toSlotIdx > 0 && string.IsNullOrEmpty(lstSlots[toSlotIdx].Name))
          {
            toSlotIdx--;
          }

          var toSlot = lstSlots[toSlotIdx];
          SolutionGraph.Plug(toSlot, module);

          // Save the changed slots, we have to notify the
          // logical connectivity checker.
          changedSlots.Add(fromSlot);
          changedSlots.Add(toSlot);

          if (string.IsNullOrEmpty(fromSlot.Name))
          {
            fromSlot.Name = toSlot.Name;
            toSlot.Name = string.Empty;
          }
        }

        // Continue after the module's original last slot, so the moved module is not found again.
        i += moduleSlots.Count() - 1;
      }

      return changedSlots;
    }

    #endregion
  }
}
