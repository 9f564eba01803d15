namespace Cyravex.Talnedor.Product.IdentConfigurator.IdentPlantConfigurator.ViewModels
{
  using Talnedor.Base.UserSelection.Engine.Core;
  using Talnedor.Product.IdentConfigurator.Core.ResultCalculation;

  /// <summary>
  /// The calculation the page runs while it is selected: a new calculator over the plant, RFID and
  /// code reader models works in the background and hands its result to the page.
  /// </summary>
  public partial class ResultPageViewModel
  {
    #region Methods

    /// <summary>
    /// Unsubscribes before cancelling, so a cancelled calculation never replaces the result.
    /// </summary>
    protected override void CancelCalculation()
    {
      if (this._calculator == null)
      {
        return;
      }

      this._calculator.Completed -= this.OnCalculationCompleted;
      this._calculator.Cancel();
    }

    private void OnCalculationCompleted(object sender, ResultCalculatedEventArgsBase e)
    {
      ((ResultCalculator)sender).Completed -= this.OnCalculationCompleted;
      this.Result = e.Result;
      this.RefreshAfterCalculation();
    }

    protected override void StartCalculation()
    {
      this.CalculationFinished = false;

      this._calculator = new ResultCalculator(
        this._serviceWrapper,
        this.Core.Model,
        this._rfidCore.Model,
        this._codeReaderCore.Model,
        this._serviceWrapper.AccessoryTypeService,
        this._deviceFactoryService);
      this._calculator.Completed += this.OnCalculationCompleted;
      this._calculator.Start();
    }

    #endregion
  }
}
