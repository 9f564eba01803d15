using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Calculation
{
  /// <summary>
  /// A Power-Segment is a list of all consumer-modules (\"PowerSegmentConsumer\"), which have supplied by the supply-modules (\"PowerSegementSupplyModules\")</summary>
  public class PowerSegment
  {
    /// <summary>
    /// The count and supply modules are fixed at construction; consumers are set later.
    /// </summary>
    private readonly int _count;
    private readonly IEnumerable<Module> _powerSegementSupplyModules;

    /// <param name="powerSegementSupplyModules">All supply-modules, which are to supply the power segment</param>
    /// <param name="count">Number of PowerSegments {Count}</param>
    public PowerSegment(IEnumerable<Module> powerSegementSupplyModules, int count)
    {
      _powerSegementSupplyModules = powerSegementSupplyModules;
      _count = count;
    }


    /// <summary>
    /// Shows the number of power-segments.</summary>
    public int Count
    {
      get { return _count; }
    }

    /// <summary>
    /// All modules, to which the supply is going.</summary>
    public IEnumerable<Module> PowerSegmentConsumers { get; set; }

    /// <summary>
    /// The supply modules so fare.</summary>
    public IEnumerable<Module> PowerSegementSupplyModules
    {
      // Returns the sequence as it was passed in, so a lazy sequence is evaluated again on each
      // enumeration.
      get { return _powerSegementSupplyModules; }
    }
  }
}
