/*
 * Models an option value that also carries an integer Count, marked [Variable] and stored through
 * the shared SetPropertyValue helper. Resetting first restores the base class's user or default
 * state, then zeroes the count.
 */
using System;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Cyravex.Business.ProductDefinition.Attributes;
using Cyravex.Business.ProductDefinition.Model.Structure;

// ReSharper disable once CheckNamespace
namespace Cyravex.Business.ProductDefinition.Model.Structure {
  [Serializable]
  [DebuggerDisplay("ArticleOptionValue, Name={Name}, Count={Count}, Selected={Selected}, UserSelected={UserSelected}")]
  public class ArticleOptionValue : OptionValue {

    private int _count;

    public ArticleOptionValue(string name)
      : base(name) {
    }

    public ArticleOptionValue(string name, string typeName, bool initializeId)
      : base(name, typeName, initializeId) {
    }

    public ArticleOptionValue(string name, bool active, bool visible)
      : base(name, active, visible) {
    }

    protected ArticleOptionValue(SerializationInfo info, StreamingContext context)
      : base(info, context) {
    }

    /// <summary>
    /// Articles are just enhanced OptionValues with a Count property.
    /// </summary>
    [Variable]
    public int Count {
      get {
        return _count;
      }
      set {
        SetPropertyValue(() => Count, value, ref _count);
      }
    }

    /// <summary>
    /// Renders as the bare name, without the count or selection flags that the debugger display
    /// adds.
    /// </summary>
    public override string ToString() {
      return Name;
    }

    public override void ResetToUserOrDefault() {
      base.ResetToUserOrDefault();
      // Runs after the base reset, so the count always ends at zero; there is no stored default
      // count to return to.
      Count = 0;
    }

  }
}
