/*
 * A valued option that can be selected. Each change to IsSelected raises both a property change
 * event and a Selected callback.
 */
using System.Diagnostics;

namespace Cyravex.Business.SelectionTool.Migration.Model
{
  [DebuggerDisplay("Id={Id}, TextId={TextId}, Value={Value}, IsSelected={IsSelected}")]
  public class ValueSelectionOption<T> : ValueOption<T>, ISelectionOption
  {
    public ValueSelectionOption(Ids id, string textId, T value)
      : base(id, textId, value)
    {
    }


    public bool IsArticleOption { get; set; }

    public bool IsSelected
    {
      get
      {
        return _isSelected;
      }
      // Selected fires on every assignment, true or false and changed or not. It is not gated by
      // RaiseEvents, so it fires even while other events are muted.
      set
      {
        bool oldValue = _isSelected;
        _isSelected = value;

        NotifyPropertyChanged(() => IsSelected, oldValue);
        Selected?.Invoke(this);
      }
    }

    private bool _isSelected;


    public event System.Action<ISelectable> Selected;
  }
}
