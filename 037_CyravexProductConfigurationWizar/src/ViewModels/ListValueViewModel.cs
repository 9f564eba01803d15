using Cyravex.Base.Services;
using Cyravex.Business.Model;
using Cyravex.Graph;
using Cyravex.Product.ConfigurationWizard.Core;
using System.Collections.Generic;

namespace Cyravex.Product.ConfigurationWizard.ViewModels
{
  /// <summary>
  ///   view model for a value of a option list
  /// </summary>
  public class ListValueViewModel : ValueViewModel
  {
    #region Private members

    /// <summary>
    ///   instance of the option list value
    /// </summary>
    private IBusinessObject _optionListValue;

    /// <summary>
    ///   instance of the main option lists
    /// </summary>
    private IBusinessObject _parentOptionList;

    /// <summary>
    ///   instance of the configuration wizard model
    /// </summary>
    private ConfigurationWizardModel _configurationWizardModel;

    #endregion Private members

    /// <summary>
    ///   constructor
    /// </summary>
    /// <param name="configurationWizardModel">instance of the configuration wizard model</param>
    /// <param name="optionListValue">instance of the option list value</param>
    /// <param name="parentOptionList">instance of the main option list</param>
    public ListValueViewModel(ConfigurationWizardModel configurationWizardModel, IBusinessObject optionListValue, IBusinessObject parentOptionList) :
      base(configurationWizardModel, optionListValue, parentOptionList)
    {
      _configurationWizardModel = configurationWizardModel;
      _optionListValue = optionListValue;
      _parentOptionList = parentOptionList;
    }

    /// <summary>
    ///   reacts on change of list selection
    /// </summary>
    protected override void ChangedOptionListValueState()
    {
      if (_parentOptionList == null)
        return;

      IEnumerable<IArticle> refreshedArticles = null;

      // Only "Single" and "Multi" are handled; any other selection mode skips EditOption and
      // leaves refreshedArticles null.
      switch (ConfigurationWizardHelper.GetSelectionMode(_parentOptionList))
      {
        // In single mode only the newly selected value calls EditOption, so clearing the previous
        // value does not issue a second edit for the same list.
        case "Single":
          if (IsSelected)
          {
            refreshedArticles = _configurationWizardModel.ConfigurationWizardService.EditOption(
              _configurationWizardModel.ProductDefinitionGraph,
              _parentOptionList, _optionListValue,
              IsSelected, 0);
          }
          break;

        // In multi mode each value is independent, so both selecting and clearing are passed on to
        // EditOption.
        case "Multi":
          refreshedArticles = _configurationWizardModel.ConfigurationWizardService.EditOption(
            _configurationWizardModel.ProductDefinitionGraph, _parentOptionList, 
            _optionListValue, IsSelected, 0);
          break;
      }
      
      // In assistant mode the change is only signalled and no articles are built here; otherwise
      // articles are rebuilt directly, and both need the model to be present.
      if (_configurationWizardModel != null && _configurationWizardModel.IsAssistent)
      {
        ConfigurationWizardHelper.RaiseOptionChanged(OptionListValue);
      }
      else if (_configurationWizardModel != null && (_configurationWizardModel.ProductDefinitionGraph != null && 
        _configurationWizardModel.SelectedBusinessObject!=null)) 
      {
        // The flag is set before CreateArticle so that anything reacting to the rebuild can tell
        // it came from an option change.
        _configurationWizardModel.GraphChangedByOption = true;
        // refreshedArticles may still be null here, for example in single mode when the value was
        // cleared.
        _configurationWizardModel.ConfigurationWizardService.CreateArticle(_configurationWizardModel.
                                                                             ProductDefinitionGraph, refreshedArticles,
                                                                           _configurationWizardModel.SelectedBusinessObject);
      }
    }

    /// <summary>
    ///   change the value of quantity without triggering further events
    /// </summary>
    /// <param name="newCount">new quantity count</param>
    public override void ChangedValueCountWithoutEvents(int newCount)
    {
      // Writes the field directly instead of going through a property, so no change handling runs.
      _valueCount = newCount;
    }

    /// <summary>
    /// returns the value of OptionListValue
    /// </summary>
    /// <returns></returns>
    public override object GetValue()
    {
      return OptionListValue;
    }

    /// <summary>
    ///   dispose the object
    /// </summary>
    public override void Dispose()
    {
      // Base cleanup runs first, while the references cleared below are still set.
      base.Dispose();
      _configurationWizardModel = null;
      _optionListValue = null;
      _parentOptionList = null;
    }

    /// <summary>
    ///   get active status of option
    /// </summary>
    public override bool IsValueActiv
    {
      // A value with no list value behind it counts as active, so it is never disabled.
      get { return _optionListValue == null || ConfigurationWizardHelper.GetActivStatus(_optionListValue); }
    }

    /// <summary>
    ///   get visibility status of option
    /// </summary>
    public override bool IsValueVisible
    {
      // A value with no list value behind it counts as visible.
      get { return _optionListValue == null || ConfigurationWizardHelper.GetVisibleStatus(_optionListValue); }
    }

    /// <summary>
    ///   name of option
    /// </summary>
    public override string OptionInternalName
    {
      get { return _optionListValue != null ? ((IGraphElement)_optionListValue).Name : null; }
    }

    /// <summary>
    ///   option list value
    /// </summary>
    public IBusinessObject OptionListValue
    {
      get { return _optionListValue; }
    }

    /// <summary>
    ///   option value
    /// </summary>
    public override string OptionValue
    {
      get { return _optionListValue != null ? ConfigurationWizardHelper.GetOptionValue(_optionListValue) : null; }
    }

    /// <summary>
    /// text of values option list option
    /// </summary>
    public override string OptionText
    {
      get
      {
        // Unlike the other getters, this dereferences _configurationWizardModel, so it must not be
        // read after Dispose while OptionListValue is still set.
        return OptionListValue == null ? null : _configurationWizardModel.ConfigurationWizardService.GetLocaleText(
          OptionListValue, TextTypes.None, null);
      }
    }

    /// <summary>
    ///   refresh option information
    /// </summary>
    public void Refresh()
    {
      // The selection state is read back from the model before the base refresh, so the base
      // refresh works with the current state.
      IsSelected = ConfigurationWizardHelper.GetOptionValueSelectionState(_configurationWizardModel, _optionListValue,
                                                                          _parentOptionList);
      base.Refresh();
    }
  }
}
