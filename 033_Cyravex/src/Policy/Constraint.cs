/*
 * Holds a constraint name with an optional type string, and both stay settable after construction.
 */
using System.Diagnostics;

namespace Cyravex.Policy
{
  [DebuggerDisplay("Name={Name}, Type={Type}")]
  public class Constraint
  {
    public Constraint(string name)
    {
      Name = name;
    }
    public Constraint(string name, string type) : this(name)
    {
      Type = type;
    }

    public string Name { get; set; }
    public string Type { get; set; }
  }
}
