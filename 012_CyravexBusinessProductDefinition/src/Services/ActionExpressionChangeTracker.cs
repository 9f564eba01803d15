/*
 * Tracks property edits on graph elements, one entry per element and property pair, keeping the
 * first old value and the latest new value. HasChanges then reports whether any property ends up
 * differing from where it started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;

namespace Cyravex.Business.ProductDefinition.Services
{
  internal class ActionExpressionChangeTracker
  {
    private class ValuePair
    {
      public string NewValue { get; set; }

      public string OldValue { get; set; }
    }

    public bool HasChanges()
    {
      return _values.Values
        .Any(valuePair => valuePair.OldValue != valuePair.NewValue);
    }

    public void RegisterChange(IGraphElement target, string property, string oldValue, string newValue)
    {
      Tuple<IGraphElement, string> key = Tuple.Create(target, property);

      if (_values.ContainsKey(key) == false)
      {
        _values.Add(key, new ValuePair { OldValue = oldValue, NewValue = newValue });
      }
      else
      {
        // Only the new value moves on a repeat registration, so an edit from A to B and then back
        // to A counts as no change.
        _values[key].NewValue = newValue;
      }
    }

    private readonly Dictionary<Tuple<IGraphElement, string>, ValuePair> _values =
      new Dictionary<Tuple<IGraphElement, string>, ValuePair>();
  }
}
