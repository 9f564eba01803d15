using System.Linq;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel.Popups
{
  public partial class IwlanCompositionViewModel
  {
    #region Methods

    /// <summary>
    /// Calculates the result of the current model with a new calculator; the scroll spy shows the
    /// number of articles the result orders.
    /// </summary>
    private void Calculate()
    {
      ScrollSpyResultCalculator = new ResultCalculator(_serviceWrapper, _core.Model);
      CalculationResult = ScrollSpyResultCalculator.StartExternal();
      ScrollSpyArticleCount = CalculationResult.PreviewDevices.SelectMany(device => device.Articles).Sum(article => article.Count);
      CalculationFinished = true;
      OpenPreviewDevicesCommand.RaiseCanExecuteChanged();
    }

    #endregion
  }
}
