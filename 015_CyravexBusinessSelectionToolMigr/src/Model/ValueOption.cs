/*
 * An option holding a typed value and a default value; each setter raises a change event with the
 * previous value.
 */
using System.Diagnostics;

namespace Cyravex.Business.SelectionTool.Migration.Model
{
  [DebuggerDisplay("Id={Id}, TextId={TextId}, DefaultValue={DefaultValue}, Value={Value}")]
  public class ValueOption<T> : Option
  {
    /// <summary>
    /// DefaultValue stays default(T) with this constructor.
    /// </summary>
    public ValueOption(Ids id, string textId, T value)
      : base(id, textId)
    {
      // Events are already enabled by the base constructor, but no handler can be attached yet.
      Value = value;
    }


    public ValueOption(Ids id, string textId, T value, T defaultValue)
      : base(id, textId)
    {
      Value = value;
      DefaultValue = defaultValue;
    }


    public T DefaultValue
    {
      get
      {
        return _defaultValue;
      }
      set
      {
        // The setter notifies even when the value does not change.
        var oldValue = _defaultValue;
        _defaultValue = value;

        NotifyPropertyChanged(() => DefaultValue, oldValue);
      }
    }

    private T _defaultValue;


    public T Value
    {
      get
      {
        return _value;
      }
      set
      {
        var oldValue = _value;
        _value = value;

        NotifyPropertyChanged(() => Value, oldValue);
      }
    }

    private T _value;
  }
}
