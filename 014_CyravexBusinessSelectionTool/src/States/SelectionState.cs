namespace Cyravex.Business.SelectionTool.States
{
  using System.Collections.Generic;
  using System.Linq;
  using Collections.Generic;
  using Model;
  using State;

  /// <summary>
  /// Basic class for selection states.
  /// </summary>
  public abstract class SelectionState : InputKeyValuesState
  {
    /// <summary>
    /// Accessors to get the selected objects
    /// </summary>
    public abstract IEnumerable<IIdentifiable<string>> SelectedObjects { get; }

    /// <summary>
    /// Checks whether multiple objects have been selected or not. 
    /// </summary>
    public bool IsSingleSelection => 1 == SelectedObjects.Count();

    protected SelectionState()
    {
    }
  }
}
