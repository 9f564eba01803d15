using System.Linq;

using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.Windows.Prism;

using Microsoft.Practices.Prism.Mvvm;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups.Details {
    // ReSharper disable once InconsistentNaming
    public class IdentItemViewModel : ViewModelBase {
        private Article _readerArticle;

        public IdentItemViewModel(Connection connection) {
            ReaderConnection = connection;
            // The source is null when it is not a Device.
            ReaderDevice = connection.Source as Device;
            InitializeReaderArticle();
        }

        public Connection ReaderConnection { get; set; }

        public Device ReaderDevice { get; set; }

        // ReSharper disable once InconsistentNaming
        public string ReaderMlfb {
            get {
                return _readerArticle != null ? _readerArticle.Mlfb : null;
            }
        }

        private void InitializeReaderArticle() {
            var articles = ServiceHelper.SolutionGraph.GetArticlesDirectlyInDevice<Article>(ReaderDevice, true);
            // Takes the first article in the "Reader" or "MobileCodeReader" group; if there is
            // none it stays null and ReaderMlfb returns null.
            _readerArticle = articles.FirstOrDefault(article => ServiceHelper.ProductService.IsMemberOfArticleGroup(article.Mlfb, "Reader") || ServiceHelper.ProductService.IsMemberOfArticleGroup(article.Mlfb, "MobileCodeReader"));
        }
    }
}
