/*
 * Pairs a required NormalizedAction with an optional NormalizedPredicate so that both can be
 * disposed together.
 */
using System;
using System.Diagnostics;

namespace Cyravex
{
  [DebuggerDisplay("NormalizedAction={NormalizedAction}, NormalizedPredicate={NormalizedPredicate}")]
  public class NormalizedActionSubscription : IDisposable
  {
    public NormalizedActionSubscription(NormalizedAction action)
    {
      if (action == null)
        throw new ArgumentNullException("action");

      NormalizedAction = action;
    }

    public NormalizedActionSubscription(NormalizedAction action, NormalizedPredicate predicate) : this(action)
    {
      NormalizedPredicate = predicate;
    }

    public NormalizedAction NormalizedAction { get; protected set; }
    public NormalizedPredicate NormalizedPredicate { get; protected set; }

    #region Methods

    /// <summary>
    /// Disposes the action, then the predicate if one was given, and clears both; a second call
    /// throws, since NormalizedAction is null by then.
    /// </summary>
    public void Dispose()
    {
      NormalizedAction.Dispose();
      NormalizedAction = null;
      if (NormalizedPredicate != null)
      {
        NormalizedPredicate.Dispose();
        NormalizedPredicate = null;
      }
    }
    #endregion
  }
}
