using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Calculation
{
  /// <summary>
  /// Represents a Disconnecting Group (referenced by it's Disconnecting-Group-Module) and it's modules.</summary>
  public class DisconnectingGroupModule
  {
    /// <summary>
    /// The count is fixed at construction, while the modules are filled in later through the
    /// setter.
    /// </summary>
    private readonly int _count;
    /// <summary>
    /// The value is null until Modules is assigned, so readers must handle null.
    /// </summary>
    private IEnumerable<Module> _modules;
    private readonly Module _startModule;

    /// <param name="startModule">The Disconnecting-Group-Module</param>
    /// <param name="count">Number of groups</param>
    public DisconnectingGroupModule(Module startModule, int count)
    {
      // startModule is stored without a check, so null is accepted.
      _startModule = startModule;
      _count = count;
    }


    /// <summary>
    /// Shows the number of Disconnecting Group.</summary>
    public int Count
    {
      get { return _count; }
    }

    /// <summary>
    /// All modules, which are in this disconnecting group. Including Start-Module.</summary>
    public IEnumerable<Module> Modules
    {
      get { return _modules; }
      set { _modules = value; }
    }


    /// <summary>
    /// Gets the Disconnecting-Group-Module, from which this group has been build.</summary>
    public Module StartModule
    {
      get { return _startModule; }
    }


  }
}
