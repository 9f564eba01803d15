using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.ResultCalculation;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Configurator.ViewModels
{
    /// <summary>
    /// The calculation the page runs while it is selected: a new calculator over the plant model
    /// and the chosen components works in the background and hands its result to the page.
    /// </summary>
    public partial class ResultPageViewModel
    {
        #region Methods

        /// <summary>
        /// Unsubscribes before cancelling, so a cancelled run never replaces the shown result.
        /// </summary>
        protected override void CancelCalculation()
        {
            if (_calculator == null)
                return;

            _calculator.Completed -= OnCalculationCompleted;
            _calculator.Cancel();
        }

        private void OnCalculationCompleted(object sender, ResultCalculatedEventArgsBase e)
        {
            ((ResultCalculator)sender).Completed -= OnCalculationCompleted;
            Result = e.Result;
            RefreshAfterCalculation();
        }

        protected override void StartCalculation()
        {
            CalculationFinished = false;
            _calculator = new ResultCalculator(_serviceWrapper, _siriusPlantValueObject, Core.Model);
            _calculator.Completed += OnCalculationCompleted;
            _calculator.Start();
        }

        #endregion
    }
}
