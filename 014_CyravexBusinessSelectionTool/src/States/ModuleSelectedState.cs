/*
 * Selection state for selected modules, stored as a sequence under the "Modules" key; Module is a
 * single-item view of that sequence.
 */
namespace Cyravex.Business.SelectionTool.States
{
  using System.Collections.Generic;
  using System.Linq;
  using Collections.Generic;
  using Model;

  /// <summary>
  /// State after a module has been selected.
  /// </summary>
  public class ModuleSelectedState : SelectionState
  {
    public ModuleSelectedState()
    {
      InputKeys.Add("Device");
      InputKeys.Add("Modules");
    }

    public Module Module
    {
      // First() requires a stored, non-empty sequence and throws when it is empty or absent.
      get { return Modules.First(); }
      set { Modules = new List<Module>() { value }; }
    }

    public IEnumerable<Module> Modules
    {
      get { return KeyValues.GetKeyValue("Modules") as IEnumerable<Module>; }
      set { KeyValues.SetKeyValue("Modules", value); }
    }

    public override IEnumerable<IIdentifiable<string>> SelectedObjects
    {
      get
      {
        return Modules;
      }
    }
  }
}
