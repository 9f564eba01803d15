/*
 * Bundles the SmartFilterServiceParameter with lazily resolved services that the smart filter view
 * models share. SmartFilterViewModel creates one instance and passes it to every
 * FilterCategoryViewModel and ArticleDetailsItemViewModel it builds, so all of them see the same
 * cached services. Each service is fetched from ServiceLocator.Current on its first read and
 * cached in its backing field. Resolution happens on access, not in the constructor, so an
 * instance can exist before the locator is asked for anything.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.SmartFilters;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.SmartFilter.Models
{
    public class SmartFilterCore
    {
        #region Fields

        private ILocaleAppComponent _localeAppComponent;
        private ILogger _logger;
        private IMessenger _messenger;
        private IProductService _productService;
        private ISmartFilterService _smartFilterService;
        private ISolutionGraph _solutionGraph;

        private ITextAppComponent _textAppComponent;

        #endregion

        #region Ctor

        public SmartFilterCore(SmartFilterServiceParameter smartFilterServiceParameter)
        {
            SmartFilterServiceParameter = smartFilterServiceParameter;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Each service getter uses the same pattern: if the field is null, the service is resolved
        /// and stored, and later reads return the stored instance.
        /// </summary>
        public ILocaleAppComponent LocaleAppComponent { get { return _localeAppComponent ?? (_localeAppComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>()); } }

        public ILogger Logger { get { return _logger ?? (_logger = ServiceLocator.Current.GetInstance<ILogger>()); } }

        public IMessenger Messenger { get { return _messenger ?? (_messenger = ServiceLocator.Current.GetInstance<IMessenger>()); } }

        public IProductService ProductService { get { return _productService ?? (_productService = ServiceLocator.Current.GetInstance<IProductService>()); } }

        /// <summary>
        /// Stored as given by the constructor; it stays settable, so callers can swap the parameter
        /// after construction.
        /// </summary>
        public SmartFilterServiceParameter SmartFilterServiceParameter { get; set; }

        public ISmartFilterService SmartFilterService { get { return _smartFilterService ?? (_smartFilterService = ServiceLocator.Current.GetInstance<ISmartFilterService>()); } }

        public ISolutionGraph SolutionGraph { get { return _solutionGraph ?? (_solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>()); } }

        public ITextAppComponent TextAppComponent { get { return _textAppComponent ?? (_textAppComponent = ServiceLocator.Current.GetInstance<ITextAppComponent>()); } }

        #endregion
    }
}
