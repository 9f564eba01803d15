/*
 * Holds a fixed set of overview rows and a description flag for a result page, and raises
 * property-change notifications so bound views update. The rows are copied into a new observable
 * collection when the object is built, and only this class can replace them.
 */
namespace Cyravex.SelectionTool.Product.PlantConfigurator.ViewModels
{
  using Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects;
  using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
  using Cyravex.Windows.Prism;
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;

  public class AdditionalResultPageViewModel : ViewModelBase, IAdditionalResultPage
  {
    #region Fields (1) 

    private ObservableCollection<OverviewRow> _overviewRows;
    private bool _showDescription;

    #endregion Fields 

    #region Constructors (1) 

    public AdditionalResultPageViewModel(IEnumerable<OverviewRow> overviewRows)
    {
      // The incoming sequence is copied into a new collection, so later changes to the caller's
      // sequence are not seen here; a null argument makes the collection constructor throw.
      OverviewRows = new ObservableCollection<OverviewRow>(overviewRows);
    }

    #endregion Constructors 

    #region Properties (2) 

    public ObservableCollection<OverviewRow> OverviewRows
    {
      get
      {
        return _overviewRows;
      }
      private set
      {
        // Assigning the same instance again is skipped without a notification; Object.Equals copes
        // with null on either side.
        if (Object.Equals(value, _overviewRows))
        {
          return;
        }
        _overviewRows = value;
        RaisePropertyChanged(() => OverviewRows);
      }
    }


    public bool ShowDescription
    {
      get
      {
        return _showDescription;
      }

      set
      {
        // There is no equality check, so assigning the current value still raises a change
        // notification.
        _showDescription = value;
        RaisePropertyChanged(() => ShowDescription);
      }
    }

    #endregion Properties 
  }
}
