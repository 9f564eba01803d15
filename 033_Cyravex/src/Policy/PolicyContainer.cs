/*
 * Keeps a list of constraints and a list of violations, each created on first access, so neither
 * property returns null.
 */
using System.Collections.Generic;

using Cyravex;

namespace Cyravex.Policy
{
  public class PolicyContainer
  {
    private IList<Constraint> _constraints;
    private IList<ConstraintViolation> _violations;

    /// <summary>
    /// Clearing goes through the properties, so it also creates any list not yet built.
    /// </summary>
    public void Clear()
    {
      Constraints.Clear();
      Violations.Clear();
    }

    #region Properties

    public IList<Constraint> Constraints
    {
      get
      {
        return _constraints ?? (_constraints = new List<Constraint>());
      }
    }
    public IList<ConstraintViolation> Violations
    {
      get
      {
        return _violations ?? (_violations = new List<ConstraintViolation>());
      }
    }

    #endregion
  }
}
