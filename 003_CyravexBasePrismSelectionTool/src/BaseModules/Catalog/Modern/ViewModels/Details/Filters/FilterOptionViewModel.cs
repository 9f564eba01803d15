using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.ServiceLocation;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Text;

using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details.Filters
{
  /// <summary>
  /// Filter viewmodel for values of a selection option.
  /// </summary>
  class FilterOptionValueViewModel : ViewModelBase
  {
    private int? _previewCount;

    /// <summary>
    /// Constructor for FilterOptionValueViewModel.
    /// </summary>
    /// <param name="optionValue">A name plus value of an option.</param>
    public FilterOptionValueViewModel(KeyValuePair<string, object> optionValue)
    {
      OptionValue = optionValue;
    }

    internal KeyValuePair<string, object> OptionValue { get; private set; }

    /// <summary>
    /// Number of possible results when filtering with this option value next.
    /// </summary>
    public int? PreviewCount
    {
      get { return _previewCount; }
      set
      {
        _previewCount = value;
        RaisePropertyChanged(() => PreviewCount);
      }
    }

    /// <summary>
    /// Text of the option value.
    /// </summary>
    public string Text
    {
      get { return OptionValue.Key; }
    }

    /// <summary>
    /// Value of an option.
    /// </summary>
    public object Value
    {
      get { return OptionValue.Value; }
    }

    /// <summary>
    /// Clean up.
    /// </summary>
    public override void Dispose()
    {
      base.Dispose();
      // Resetting to the default pair leaves Text and Value null after disposal.
      OptionValue = new KeyValuePair<string, object>();
    }
  }

  /// <summary>
  /// Filter viewmodel for selection options.
  /// </summary>
  class FilterOptionViewModel : ViewModelBase
  {
    private readonly string _idPrefix;
    private readonly SelectionOption _option;
    private readonly Func<SelectionOption, int> _previewResultCount;

    private ObservableCollection<FilterOptionValueViewModel> _optionValues;

    /// <summary>
    /// Constructor for FilterOptionViewModel.
    /// </summary>
    /// <param name="option">The selection option.</param>
    /// <param name="category">The category of the selection option.</param>
    /// <param name="previewResultCount">Delegate to calculate a preview of filter results.</param>
    /// <param name="idPrefix">SelectionTypeId prefix.</param>
    public FilterOptionViewModel(SelectionOption option, SelectionCategory category, Func<SelectionOption, int> previewResultCount = null, string idPrefix = null)
    {
      if (null == option)
      {
        throw new ArgumentNullException("option");
      }

      if (null == category)
      {
        throw new ArgumentNullException("category");
      }

      Category = category;
      _option = option;
      _previewResultCount = previewResultCount;
      _idPrefix = idPrefix;
    }

    /// <summary>
    /// Selection category.
    /// </summary>
    public SelectionCategory Category { get; private set; }

    /// <summary>
    /// Decimal places for spinner options.
    /// Determines result format f.e. "0,0".
    /// </summary>
    public int DecimalPlace
    {
      get
      {
        var spinnerOption = _option as SpinnerOption;
        // Non-spinner options report zero decimal places.
        return (null != spinnerOption) ? spinnerOption.DecimalPlace : 0;
      }
    }

    /// <summary>
    /// Image path for boolean options with picture option.
    /// </summary>
    public string ImagePath
    {
      get
      {
        var booleanNode = Option as BooleanOption;
        if (String.IsNullOrEmpty(booleanNode?.ImagePath))
        {
          return null;
        }
        // Returns null when no product service is registered.
        return ServiceLocator.Current.TryGetInstance<IProductService>()?.GetImagePath(ConfigurationHelper.DataFolderPath, booleanNode.ImagePath);
      }
    }

    /// <summary>
    /// Max value for a spinner option.
    /// </summary>
    public double Max
    {
      get
      {
        var spinnerOption = _option as SpinnerOption;
        double max;
        // The parse uses the current culture; a missing or unparsable bound gives 0.0, as does any
        // non-spinner option.
        if (!Double.TryParse(spinnerOption?.Max, out max))
        {
          return 0.0;
        }
        return max;
      }
    }

    /// <summary>
    /// Min value for a spinner option.
    /// </summary>
    public double Min
    {
      get
      {
        var spinnerOption = _option as SpinnerOption;
        double min;
        if (!Double.TryParse(spinnerOption?.Min, out min))
        {
          return 0.0;
        }
        return min;
      }
    }

    /// <summary>
    /// Selection option.
    /// </summary>
    public SelectionOption Option
    {
      get
      {
        return _option;
      }
    }

    /// <summary>
    /// Option values.
    /// </summary>
    public ObservableCollection<FilterOptionValueViewModel> OptionValues
    {
      get
      {
        var listOption = _option as ListOption;
        if (null == listOption)
        {
          // Non-list options get a fresh empty collection on every call; only list options cache
          // their values.
          return new ObservableCollection<FilterOptionValueViewModel>();
        }

        if (_optionValues != null)
        {
          return _optionValues;
        }

        _optionValues = new ObservableCollection<FilterOptionValueViewModel>();
        listOption.ValueList.ToList().ForEach(optionValue =>
        {
          if (!String.IsNullOrEmpty(_idPrefix))
          {
            // With a prefix, each key is replaced by the localized text looked up under prefix
            // plus key, and the value is kept.
            var text = ServiceLocator.Current.GetInstance<ITextProvider<String>>().GetText(String.Format("{0}{1}", _idPrefix, optionValue.Key));
            optionValue = new KeyValuePair<string, object>(text, optionValue.Value);
          }
          _optionValues.Add(new FilterOptionValueViewModel(optionValue));
        });

        // Counts are computed once when the list is built; Refresh recomputes them later.
        _optionValues.ForEach(optionValue => optionValue.PreviewCount = GetOptionValuePreviewCount(_option, optionValue.OptionValue));
        return _optionValues;
      }
    }

    /// <summary>
    /// Number of possible results when filtering with this option.
    /// </summary>
    public int? PreviewCount
    {
      // List options report 0 here because their counts are shown per value instead.
      get { return null == _previewResultCount ? (int?)null : (_option is ListOption ? 0 : _previewResultCount(_option)); }
    }

    /// <summary>
    /// Prefixed selection type id.
    /// </summary>
    public string SelectionTypeId
    {
      get { return String.Format("{0}{1}", _idPrefix, _option.SelectionTypeId); }
    }

    /// <summary>
    /// Step size for a spinner option.
    /// </summary>
    public double StepSize
    {
      get
      {
        var spinnerOption = _option as SpinnerOption;
        double stepSize;
        if (!Double.TryParse(spinnerOption?.StepSize, out stepSize))
        {
          return 0.0;
        }
        return stepSize;
      }
    }

    /// <summary>
    /// Value of the option.
    /// </summary>
    public object Value
    {
      get
      {
        var value = _option?.GetProperty("Value");
        // For list options the matching value view model is returned, so a binding receives the
        // item, not the raw value.
        return (_option is ListOption) ? OptionValues.FirstOrDefault(optionValue => optionValue.Value.Equals(value)) : value;
      }
      set
      {
        var currentValue = _option?.GetProperty("Value");
        // A null value compared with a non-null current value is not treated as equal and goes
        // through UpdateOption.
        if (((null == value) && (null == currentValue)) ||
          ((null != currentValue) && (currentValue.Equals(value))))
        {
          return;
        }

        if (UpdateOption(value) == false)
        {
          return;
        }

        RaisePropertyChanged(() => Value);
        // The event fires only after the option really changed, which triggers recalculation of
        // the whole filter.
        OptionChanged?.Invoke(this);
      }
    }

    public override void Dispose()
    {
      base.Dispose();
      Category = null;
      OptionValues.ForEach(value => value.Dispose());
      OptionValues.Clear();
    }

    private int? GetOptionValuePreviewCount(SelectionNode node, KeyValuePair<string, object> optionValue)
    {
      var listOption = node as ListOption;
      if (null == listOption)
      {
        throw new ArgumentException(String.Format("Parameter {0} is not type '{1}'", nameof(node), nameof(ListOption)));
      }

      if (null == _previewResultCount)
      {
        return null;
      }
      
      // The option is temporarily set to each candidate value to count results, then restored.
      var oldValue = listOption.Value;
      listOption.Value = optionValue.Value.ToString();
      var previewCount = _previewResultCount(listOption);
      // When the option had no value before, the property is removed rather than set to empty, so
      // the option stays unselected.
      if (String.IsNullOrEmpty(oldValue))
      {
        if (node.Properties.ContainsKey("Value"))
        {
          node.Properties.Remove("Value");
        }
      }
      else
      {
        listOption.Value = oldValue;
      }

      return previewCount;
    }

    public override void Refresh()
    {
      base.Refresh();
      RaisePropertyChanged(() => PreviewCount);
      OptionValues.ForEach(value => value.PreviewCount = GetOptionValuePreviewCount(_option, value.OptionValue));
    }

    internal void ResetOption()
    {
      _option?.RemoveProperty("Value");
      // Removed through both accessors so no stale value stays in the property bag.
      _option?.Properties.TryRemove("Value");
      RaisePropertyChanged(() => Value);
    }

    private bool UpdateOption(object newOptionValue)
    {
      if (null == _option)
      {
        return false;
      }

      // Case: Spinner option
      if (_option is SpinnerOption)
      {
        double inputNumber;
        // Parsing uses the current culture, and the value is stored in invariant form, for example
        // input "2,5" under a comma culture is stored as "2.5".
        if (!Double.TryParse(newOptionValue?.ToString(), out inputNumber))
        {
          return false;
        }

        if (Double.IsNaN(inputNumber))
        {
          return false;
        }

        var newValue = inputNumber.ToString(CultureInfo.InvariantCulture);
        if (_option?.GetProperty("Value")?.ToString() == newValue)
        {
          // An unchanged numeric value, such as "2.50" after "2.5", returns false so no change
          // event fires.
          return false;
        }

        // update option
        _option?.SetProperty("Value", newValue, true);
        return true;
      }

      // unset values
      ResetOption();

      if (newOptionValue == null)
      {
        return true;
      }

      // Case: Boolean option
      bool isBoolean;
      if (_option is BooleanOption && bool.TryParse(newOptionValue.ToString(), out isBoolean))
      {
        // A parsed false is stored as null, so "no" is kept the same as unselected.
        _option?.SetProperty("Value", isBoolean ? newOptionValue.ToString() : null, true);
        return true;
      }

      // Case: List option or enum option
      var optionValue = newOptionValue as FilterOptionValueViewModel;
      if (null != optionValue)
      {
        _option?.SetProperty("Value", optionValue.Value, true);
        return true;
      }

      // Any other input is stored as its string form.
      _option?.SetProperty("Value", newOptionValue.ToString(), true);
      return true;
    }

    /// <summary>
    /// Event for when the option changes.
    /// </summary>
    public event Action<FilterOptionViewModel> OptionChanged;
  }
}
