/*
 * Builds the display data for an ident device from its articles in the solution graph: the first
 * reader article, the first transponder or label article, a system key taken from the reader's
 * article group, an image presenter for each article found, and the device's localized
 * description. The constructor must run its steps in a fixed order, because the system and
 * graphics steps read ReaderMlfb and TransponderMlfb, which only the article step sets.
 * StartUrlCommand hands an mlfb to the commercial service taken from the meta infos, and Reset
 * disposes whichever presenters were created.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectDeviceProperties.Model;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectDeviceProperties.ValueObjects;
using Cyravex.Base.SelectionTool.Globalization;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectDeviceProperties.ViewModel
{
    /// <summary>
    /// Implements a <see cref="ViewModelBase"/> which provides a view independent solution description. 
    /// Its used to support (dynamic) data binding in UI. 
    /// </summary>
    public class IdentDeviceDetailsViewModel : ViewModelBase
    {
        #region private fields

        /// <summary>
        /// These two fields are only assigned when metaInfos is not null and otherwise stay null.
        /// </summary>
        private readonly ILocaleAppComponent _appComponent;
        private readonly Cyravex.Business.SelectionTool.Services.ICommercialService _commercialService;
        private readonly Device _device;
        private readonly ProjectDevicePropertiesModel _model;

        #endregion

        #region public properties

        public string Description { get; private set; }

        /// <summary>
        /// Uses to show "Leser" tab
        /// </summary>
        public bool HasReader => !string.IsNullOrEmpty(ReaderMlfb);

        /// <summary>
        /// Uses to show "System" tab
        /// </summary>
        public bool HasSystem => !string.IsNullOrEmpty(System);

        /// <summary>
        /// Uses to show "Transponder" tab
        /// </summary>
        public bool HasTransponder => !string.IsNullOrEmpty(TransponderMlfb);

        public IGraphicPresenterArea ReaderGraphicPresenter { get; private set; }

        public string ReaderMlfb { get; private set; }

        public DelegateCommand<string> StartUrlCommand { get; private set; }

        public string System { get; private set; }

        /// <summary>
        /// Should follow the convention reader group win platform suffix, e.g. ReaderMv420ForSinumerik
        /// </summary>
        private static IEnumerable<string> SystemArticleGroups
        {
            // Order matters here: InitializeSystem takes the first group the reader belongs to, so
            // an earlier entry wins over a later one.
            get
            {
                yield return "ReaderMv420";
                yield return "ReaderMv440";
                yield return "ReaderRf200";
                yield return "ReaderRf300";
                yield return "ReaderRf600";
                // Readers count as such through the "Reader" or "MobileCodeReader" group, so
                // mobile code readers also get a system key.
                yield return "MobileCodeReader";
            }
        }

        public IGraphicPresenterArea TransponderGraphicPresenter { get; private set; }

        public string TransponderMlfb { get; private set; }

        #endregion

        #region constructor

        public IdentDeviceDetailsViewModel(
            ProjectDevicePropertiesModel projectDevicePropertiesModel,
            Device device,
            PropertiesPresenterMetaInfos metaInfos)
        {
            _model = projectDevicePropertiesModel;
            _device = device;

            if (metaInfos != null)
            {
                _commercialService = metaInfos.CommercialService;
                _appComponent = metaInfos.LocaleAppComponent;
            }

            // InitializeSystem and InitializeGraphics check HasReader and HasTransponder, so they
            // only see results after InitializeArticles has run.
            InitializeArticles();
            InitializeSystem();
            InitializeGraphics();
            // The description comes from the device type alone and is loaded even when the device
            // has no articles.
            InitializeDescription();

            RegisterCommands();
        }

        #endregion

        #region private methods

        private void InitializeArticles()
        {
            // When the device is not in the solution graph, both mlfbs stay null, so all three Has
            // flags are false and no graphics or system key are created.
            if (!_model.SolutionGraph.ExistsIdentifiable(_device))
            {
                return;
            }

            // Each query takes the first matching article and falls back to null when none
            // matches.
            ReaderMlfb = _model.SolutionGraph.GetArticles<Article>(_device).FirstOrDefault(IsReader)?.Mlfb;
            TransponderMlfb = _model.SolutionGraph.GetArticles<Article>(_device).FirstOrDefault(IsTransponder)?.Mlfb;
        }

        private void InitializeDescription()
        {
            Description = _model.ProductService.GetDescription(
                _device.DeviceTypeId, _model.LocaleAppComponent.CurrentCulture);
        }

        private void InitializeGraphics()
        {
            // use GraphicPresenter here
            if (HasReader)
            {
                var graphicMetaInfo = new GraphicMetaInfos(_model.ProductService, _model.Logger, ImageTypes.Normal);
                // A presenter is created only for an article that was found, so either presenter
                // can stay null.
                ReaderGraphicPresenter = GraphicPresenterFactory.GetGraphicPresenter(ReaderMlfb, graphicMetaInfo);
            }

            if (HasTransponder)
            {
                var graphicMetaInfo = new GraphicMetaInfos(_model.ProductService, _model.Logger, ImageTypes.Normal);
                TransponderGraphicPresenter = GraphicPresenterFactory.GetGraphicPresenter(TransponderMlfb, graphicMetaInfo);
            }
        }

        private void InitializeSystem()
        {
            if (!HasReader)
            {
                return;
            }

            // For example, a reader in group "ReaderRf300" gives the suffix "ReaderRf300" and the
            // system key "IdentSystem.ReaderRf300".
            var suffix = SystemArticleGroups.FirstOrDefault(
                articleGroup => _model.ProductService.IsMemberOfArticleGroup(ReaderMlfb, articleGroup));

            // If the reader is in none of the listed groups, the suffix is null and interpolates
            // as an empty string, giving "IdentSystem.", which still makes HasSystem true.
            System = $"IdentSystem.{suffix}";
        }

        private bool IsReader(Article article)
        {
            return _model.ProductService.IsMemberOfArticleGroup(article.Mlfb, "Reader") ||
                   _model.ProductService.IsMemberOfArticleGroup(article.Mlfb, "MobileCodeReader");
        }

        private bool IsTransponder(Article article)
        {
            return _model.ProductService.IsMemberOfArticleGroup(article.Mlfb, "Transponder") ||
                   _model.ProductService.IsMemberOfArticleGroup(article.Mlfb, "Label");
        }

        /// <summary>
        /// Returning false for a null or empty mlfb keeps a bound command disabled when there is no
        /// article to look up.
        /// </summary>
        private static bool OnStartUrlCommandCanExecute(string mlfb)
        {
            return !string.IsNullOrEmpty(mlfb);
        }

        private void OnStartuUrlCommandExecute(string mlfb)
        {
            // The check is repeated because Execute can be called directly, without CanExecute
            // being asked first.
            if (string.IsNullOrEmpty(mlfb))
            {
                return;
            }

            // The null-conditional call skips the whole call, including the read of _appComponent,
            // when no commercial service was supplied.
            _commercialService?.OpenSupportUrl(mlfb, _appComponent.CurrentCulture);
        }

        private void RegisterCommands()
        {
            StartUrlCommand = new DelegateCommand<string>(
                OnStartuUrlCommandExecute,
                OnStartUrlCommandCanExecute);
        }

        /// <summary>
        /// Provides the viewModel reset functionality.
        /// </summary>
        public override void Reset()
        {
            (ReaderGraphicPresenter as global::System.IDisposable)?.Dispose();
            (TransponderGraphicPresenter as global::System.IDisposable)?.Dispose();
        }

        #endregion
    }
}
