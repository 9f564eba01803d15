/*
 * Builds the result devices for the compact RTU controller choice. Network components and TIMs are
 * not built here. CreateObligatoryDevicesWithArticles makes one main device of the selected
 * controller type with a single catalog article, using the Protocol and DeviceType values the base
 * constructor read from the model.
 */
using System.ComponentModel;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Core.DeviceCreators
{
    internal class CompactRtuDeviceCreator : DeviceCreator
    {
        private readonly ResultCalculatorBase _resultCalculator;

        public CompactRtuDeviceCreator(ResultCalculatorBase resultCalculator) : base(resultCalculator)
        {
            _resultCalculator = resultCalculator;
        }

        public override void CreateNetworkComponents(BackgroundWorker worker)
        {
        }

        public override void CreateObligatoryDevicesWithArticles(BackgroundWorker worker)
        {
            // A missing protocol is recorded as an error before cancellation is checked, so the
            // message is added even while the worker is cancelling.
            if (string.IsNullOrEmpty(Protocol))
            {
                ResultCalculator.ErrorMessages.Add("TelecontrolConfigurator.ErrorMessage.NoProtocolAvailable");
                return;
            }

            if (worker.CancellationPending)
            {
                return;
            }

            var deviceFactory = _resultCalculator.ServiceWrapper.DeviceFactoryService.GetFactory(DeviceType, ResultCalculator.ResultSolutionGraph);
            MainDevice = CreateDevice(deviceFactory, DeviceType);

            var obligatoryArticleMlfb = GetObligatoryArticleMlfb();
            CreateArticle(deviceFactory, MainDevice, obligatoryArticleMlfb);
        }

        /// <summary>
        /// Takes the first catalog article of DeviceType whose article type is "M". If there is
        /// none, it yields null, which CreateArticle skips, and the main device gets no article.
        /// </summary>
        private string GetObligatoryArticleMlfb()
        {
            return _resultCalculator.ServiceWrapper.ProductService.GetArticlesForDeviceType(DeviceType, false)
                                    .FirstOrDefault(article => _resultCalculator.ServiceWrapper.ProductService.GetArticleType(article) == "M");
        }
    }
}
