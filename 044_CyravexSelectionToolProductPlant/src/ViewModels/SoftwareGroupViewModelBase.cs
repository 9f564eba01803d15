using Cyravex.Graph;
using Cyravex.ComponentModel;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using System;
using System.Linq.Expressions;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ViewModels
{
  /// <summary>
  /// Shared base for the software option groups, adding the up-to-date state and description
  /// toggle.
  /// </summary>
  public abstract class SoftwareGroupViewModelBase : CompositionViewModel
  {
    #region Private fields

    private bool _showDescription;

    #endregion

    #region Public properties
    
    /// <summary>
    /// Gets a value indicating whether the states are up to date.
    /// </summary>
    public bool IsUpToDate
    {
      // Reads the composition's UpToDate property on each access; Convert.ToBoolean gives false
      // when it is null.
      get { return Convert.ToBoolean(CompositionModel.GetProperty("UpToDate")); }
    }

    public bool ShowDescription
    {
      get { return _showDescription; }

      set
      {
        _showDescription = value;
        RaisePropertyChanged(() => ShowDescription);
      }
    }

    #endregion

    #region Constructors and destructors

    protected SoftwareGroupViewModelBase(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel)
      : base(core, compositionModel)
    {
    }

    #endregion
    
    #region Private methods

    /// <summary>
    /// Called when the composition object changes. This can be a single option or a whole composition inside the current composition.
    /// </summary>
    protected override void OnCompositionObjectChanged(object sender, ObjectChangedEventArgs e)
    {
      base.OnCompositionObjectChanged(sender, e);
      // Any option or nested composition change may alter the up-to-date state, so bindings are
      // told to re-read it.
      RaisePropertyChanged(() => IsUpToDate);
    }

    #endregion
  }
}
