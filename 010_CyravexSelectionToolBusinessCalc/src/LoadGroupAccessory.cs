using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Calculation
{
  /// <summary>
  /// Represents a Load-Group and all its modules.</summary>
  public class LoadGroupAccessory
  {
    /// <summary>
    /// baseUnit is stored without a null check.
    /// </summary>
    public LoadGroupAccessory(Accessory baseUnit, int count)
    {
      BaseUnit = baseUnit;
      Count = count;
    }

    /// <summary>
    /// Shows the number of the Load-Group.</summary>
    public int Count { get;  }

    /// <summary>
    /// All modules, which are supplied by this accessory.</summary>
    public IEnumerable<Module> Modules { get; set; } = new List<Module>();

    /// <summary>
    /// Gets the accessory, which is the supply-accessory for all modules in this load group.</summary>
    public Accessory BaseUnit { get; }
  }
}
