/*
 * Holds a minimum, a maximum and a current value for a progress bar, and each setter raises change
 * notification.
 */
using Cyravex.Windows.Prism;

namespace Cyravex.Talnedor.Product.MigrateMlfbsWizard.ViewModels
{
  public class ProgressBarViewModel : ViewModelBase
  {
    #region Fields

    private double _maxValue;

    private double _minValue;

    private double _value;

    #endregion

    #region Ctor

    /// <summary>
    /// The constructor sets the fields directly without notification, and no setter clamps Value
    /// between MinValue and MaxValue.
    /// </summary>
    public ProgressBarViewModel(double minValue, double maxValue, double initValue)
    {
      _minValue = minValue;
      _maxValue = maxValue;
      _value = initValue;
    }

    #endregion

    #region Properties

    public double MaxValue
    {
      get
      {
        return _maxValue;
      }
      set
      {
        _maxValue = value;
        RaisePropertyChanged(() => MaxValue);
      }
    }

    public double MinValue
    {
      get
      {
        return _minValue;
      }
      set
      {
        _minValue = value;
        RaisePropertyChanged(() => MinValue);
      }
    }

    public double Value
    {
      get
      {
        return _value;
      }
      set
      {
        _value = value;
        RaisePropertyChanged(() => Value);
      }
    }

    #endregion
  }
}
