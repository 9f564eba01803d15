/*
 * A base for options whose value lies within bounds. It adds Min, Max and Interval, and each
 * raises a change notification carrying its old value.
 */
namespace Cyravex.Business.SelectionTool.Migration.Model
{
  [System.Diagnostics.DebuggerDisplay("Id={Id}, TextId={TextId}, Min={Min}, Max={Max}, Value={Value}")]
  public abstract class RangeOption<T> : ValueOption<T>
  {
    /// <summary>
    /// Value is not checked against min or max here.
    /// </summary>
    protected RangeOption(Ids id, string textId, T min, T max, T value)
      : base(id, textId, value)
    {
      Min = min;
      Max = max;
    }


    /// <summary>
    /// Not set by this constructor, so it stays default(T) unless a subclass or caller assigns it.
    /// </summary>
    public T Interval
    {
      get
      {
        return _interval;
      }
      // Notifies even when the new value equals the old one.
      set
      {
        var oldValue = _interval;
        _interval = value;

        NotifyPropertyChanged(() => Interval, oldValue);
      }
    }

    private T _interval;


    public T Max
    {
      get
      {
        return _max;
      }
      set
      {
        var oldValue = _max;
        _max = value;

        NotifyPropertyChanged(() => Max, oldValue);
      }
    }

    private T _max;


    public T Min
    {
      get
      {
        return _min;
      }
      set
      {
        var oldValue = _min;
        _min = value;

        NotifyPropertyChanged(() => Min, oldValue);
      }
    }

    private T _min;
  }
}
