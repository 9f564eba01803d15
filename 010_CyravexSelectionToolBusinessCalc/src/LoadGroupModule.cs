using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Calculation
{
  /// <summary>
  /// Represents a Load-Group (opened by the module that supplies it) and all its modules.</summary>
  public class LoadGroupModule
  {
    /// <param name="moduleWithSupply">The module, which opens and supplies the Load-Group</param>
    /// <param name="count">Number of the Load-Group</param>
    public LoadGroupModule(Module moduleWithSupply, int count)
    {
      ModuleWithSupply = moduleWithSupply;
      Count = count;
    }

    /// <summary>
    /// Shows the number of the Load-Group.</summary>
    public int Count { get; }

    /// <summary>
    /// All modules, which are supplied by this Load-Group.</summary>
    public IEnumerable<Module> Modules { get; set; } = new List<Module>();

    /// <summary>
    /// Gets the module, which is the supply-module for all modules in this load group.</summary>
    public Module ModuleWithSupply { get; }
  }
}
