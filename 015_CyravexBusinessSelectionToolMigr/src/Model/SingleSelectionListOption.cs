/*
 * A list option where at most one member is selected. The list subscribes to each member's change
 * events. When a member becomes selected, the list clears all the others with their events muted,
 * then forwards the member's event as its own. Members that were added already selected are
 * reduced to the first of them.
 */
using System;
using System.Linq;
using Cyravex.ComponentModel;

namespace Cyravex.Business.SelectionTool.Migration.Model
{
  public class SingleSelectionListOption : ValuesOption<ISelectionOption>
  {
    public SingleSelectionListOption(Ids id, string textId)
      : base(id, textId)
    {
      ShowTechnicalCompare = false;
    }

    private struct PropertyNames
    {
      public const string IsSelected = "IsSelected";
    }


    public override void AddValues(params ISelectionOption[] values)
    {
      // Except skips options already in the list, so a repeated add does not subscribe twice. Each
      // handler is attached before the option is added.
      foreach (var selectionOption in values.Except(InternalValues).ToList())
      {
        selectionOption.ObjectChanged += OnSelectionOptionChanged;
        base.AddValues(selectionOption);
      }

      // For example, adding A and B both selected keeps A and silently clears B.
      var firstSelectedOption = InternalValues.FirstOrDefault(o => o.IsSelected);

      if (firstSelectedOption == null)
        return;

      SetSelection(firstSelectedOption);
    }


    protected virtual void OnSelectionOptionChanged(object sender, ObjectChangedEventArgs e)
    {
      var selectionOption = (ISelectionOption) sender;

      // Only a member turning selected triggers exclusivity; turning one off leaves the others as
      // they are.
      if (e.Action == ObjectChangedAction.Change || e.Action == ObjectChangedAction.PropertyChanged)
      {
        if (PropertyNames.IsSelected == e.PropertyChangedEventArgs.PropertyName && selectionOption.IsSelected)
        {
          SetSelection(selectionOption, false);
        }
      }

      // Every member event, not just selection changes, bubbles up as the list's own change.
      OnObjectChanged(sender, e);
    }

    protected void SetSelection(ISelectionOption option, bool fireEvent = true)
    {
      // RaiseEvents is muted around each deselection so clearing a member neither re-enters this
      // class's handler nor reaches outside listeners.
      foreach (var otherOption in InternalValues)
      {
        if (!otherOption.Equals(option))
        {
          bool setInitialRaiseEvents = otherOption.RaiseEvents;
          otherOption.RaiseEvents = false;
          otherOption.IsSelected = false;
          otherOption.RaiseEvents = setInitialRaiseEvents;
        }
      }

      // Selecting the option here raises its event, which leads back into this method. By then it
      // is already selected, so it is not set again and the recursion stops.
      if (option != null && option.IsSelected == false)
      {
        bool setInitialRaiseEvents = option.RaiseEvents;

        option.IsSelected = true;
        option.RaiseEvents = setInitialRaiseEvents;
      }
    }

    public ISelectionOption SelectedOption
    {
      get
      {
        // Returns null when nothing is selected.
        return InternalValues.FirstOrDefault(iV => iV.IsSelected == true);
      }
      set
      {
        SetSelection(value);
      }
    }

    public bool ShowExpanded { get; set; }

    public bool ShowTechnicalCompare { get; set; }
  }
}
