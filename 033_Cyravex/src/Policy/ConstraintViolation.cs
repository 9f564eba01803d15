/*
 * Records a violation by name and optional type, in the same shape as Constraint, though the two
 * share no base type.
 */
using System.Diagnostics;

namespace Cyravex.Policy
{
  [DebuggerDisplay("Name={Name}, Type={Type}")]
  public class ConstraintViolation
  {
    public ConstraintViolation(string name)
    {
      Name = name;
    }
    public ConstraintViolation(string name, string type) : this(name)
    {
      Type = type;
    }

    public string Name { get; set; }
    public string Type { get; set; }
  }
}
