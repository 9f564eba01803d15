/*
 * Presents one ident reader device in the chooser: its reader article number, image, connection
 * state and an info command. The constructor resolves the reader article and the outgoing
 * "IdentCommunication" connections once. DeviceName, IsNotConnected and the ShowInfo command all
 * read those results later.
 */
using System.Linq;
using System.Linq.Expressions;

using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.Windows.Prism;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups.Details {
    // ReSharper disable once InconsistentNaming
    /// <summary>
    /// this is the viewmodel for the reader
    /// </summary>
    public class ReaderItemViewModel : ViewModelBase {
        #region Fields

        private readonly System.Collections.Generic.IEnumerable<Connection> _connections;
        private IGraphicPresenterArea _imagePresenter;

        #endregion

        #region Construction

        // ReSharper disable once InconsistentNaming
        public ReaderItemViewModel(Device reader) {
            ReaderDevice = reader;
            var articles = ServiceHelper.SolutionGraph.GetArticlesDirectlyInDevice<Article>(ReaderDevice, true);
            // Takes the first article directly in the device that is in the "Reader" or
            // "HandheldReader" group; without one, ReaderMlfb stays null.
            var readerArticle = articles.FirstOrDefault(article => ServiceHelper.ProductService.IsMemberOfArticleGroup(article.Mlfb, "Reader") || ServiceHelper.ProductService.IsMemberOfArticleGroup(article.Mlfb, "HandheldReader"));

            ReaderMlfb = readerArticle?.Mlfb;

            // ToList takes a snapshot, so IsNotConnected and DeviceName see the same connections
            // even if the graph changes later.
            _connections = ServiceHelper.SolutionGraph.GetDirectOutgoingConnections(reader, connection => connection.ConnectionType == "IdentCommunication").ToList();

            IsNotConnected = !_connections.Any();

            ShowInfo = new DelegateCommand(ShowInfoPopUp, CanShowInfoPopUp);
        }

        #endregion

        #region Properties

        public string DeviceName {
            get {
                // Unconnected readers show their own device name; connected ones show the name of
                // the device that holds the target module of the first connection.
                return IsNotConnected
                           ? ReaderDevice.Name
                           : ArticleHelper.GetDevice(ServiceHelper.SolutionGraph, _connections.FirstOrDefault()?.Target as Module).Name;
            }
        }

        public IGraphicPresenterArea ImagePresenter {
            get {
                // The presenter is created on first access and reused afterwards.
                if (null != _imagePresenter) {
                    return _imagePresenter;
                }

                var metaInfos = new GraphicMetaInfos(ServiceHelper.ProductService, ServiceHelper.Logger);
                _imagePresenter = GraphicPresenterFactory.GetGraphicPresenter(ReaderMlfb, metaInfos);

                return _imagePresenter;
            }
        }

        public bool IsNotConnected { get; set; }

        public Device ReaderDevice { get; set; }

        // ReSharper disable once InconsistentNaming
        public string ReaderMlfb { get; }

        public DelegateCommand ShowInfo { get; }

        #endregion

        #region Methods

        /// <summary>
        /// ReaderMlfb is fixed after construction, so this result never changes. Without a reader
        /// article, the info command stays disabled.
        /// </summary>
        private bool CanShowInfoPopUp() {
            return !string.IsNullOrEmpty(ReaderMlfb);
        }

        private void ShowInfoPopUp() {
            Cyravex.Base.Prism.SelectionTool.BaseModules.Information.Helper.InformationHelper.ShowArticlePopup(ReaderMlfb);
        }

        #endregion
    }
}
