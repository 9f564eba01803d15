using System.ComponentModel;
using System.Globalization;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.Units;
using Cyravex.Windows.Clipboard;
using Cyravex.Business.SelectionTool.Model;


namespace Cyravex.SelectionTool.Product.PotentialDistribution.Model
{
    /// <summary>
    /// Holds the potential distribution screen's selected device and chart zoom. Services are
    /// resolved lazily through the service locator.
    /// </summary>
    public class PotentialDistributionModel : INotifyPropertyChanged
    {
        #region Constants
        /// <summary>
        /// This is the property name sent when the application culture changes.
        /// </summary>
        public const string LocaleTextTextChanged = "LocaleTextTextChanged";

        public const string AllClipboard = "AllClipboard";

        public const string SingleClipboard = "SingleClipboard";

        private const double DefaultSliderZoomValue = 1.0;
        #endregion


        #region Attributes
        private IArticleImageService _articleImageService;

        private IClipboard _clipboard;

        private IImageResourceService _imageResourceService;

        private ILocaleAppComponent _localeAppComponent;

        private ILogger _logger;

        private IProductApplicationService _productApplicationService;

        private IProductService _productService;

        private double _sliderZoomValue;

        private ISolutionGraph _solutionGraph;

        private IStateMachineClientBusiness _stateMachineClientBusiness;
        #endregion



        #region Ctor
        public PotentialDistributionModel()
        {
            // Resolving the locale component here means the service locator must already be
            // configured when this model is built. This class never detaches the handler.
            LocalAppComponent.CultureChanged += OnLocalAppComponent;
        }
        #endregion



        #region Properties
        /// <summary>
        /// Gets the article image service.
        /// </summary>
        /// <value>The article image service.</value>
        public IArticleImageService ArticleImageService
        {
            // Each service is resolved on first access and cached. Later container registrations
            // do not replace a service that has already been resolved.
            get { return _articleImageService ?? (_articleImageService = ServiceLocator.Current.GetInstance<IArticleImageService>()); }
        }

        /// <summary>
        /// Gets the clipboard.
        /// </summary>
        /// <value>The clipboard.</value>
        public IClipboard Clipboard
        { 
            get { return _clipboard ?? (_clipboard = ServiceLocator.Current.GetInstance<IClipboard>()); }
        }

        /// <summary>
        /// Gets the image resource service.
        /// </summary>
        /// <value>The image resource service.</value>
        public IImageResourceService ImageResourceService
        {
            get { return _imageResourceService ?? (_imageResourceService = ServiceLocator.Current.GetInstance<IImageResourceService>()); }
        }

        /// <summary>
        /// Gets the local app component.
        /// </summary>
        /// <value>The local app component.</value>
        public ILocaleAppComponent LocalAppComponent
        { 
            get { return _localeAppComponent ?? (_localeAppComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>()); }
        }

        /// <summary>
        /// Gets the logger.
        /// </summary>
        /// <value>The logger.</value>
        public ILogger Logger
        {
            get { return _logger ?? (_logger = ServiceLocator.Current.GetInstance<ILogger>()); }
        }

        /// <summary>
        /// Gets or sets the MainDevice.
        /// </summary>
        /// <value>The main device.</value>
        public Device MainDevice { get; set; }

        /// <summary>
        /// Gets the product application service.
        /// </summary>
        /// <value>The product application service.</value>
        public IProductApplicationService ProductApplicationService
        {
            get { return _productApplicationService ?? (_productApplicationService = ServiceLocator.Current.GetInstance<IProductApplicationService>()); }
        }

        /// <summary>
        /// Gets the product service.
        /// </summary>
        /// <value>The product service.</value>
        public IProductService ProductService
        {
            get { return _productService ?? (_productService = ServiceLocator.Current.GetInstance<IProductService>()); }
        }

        /// <summary>
        /// Gets or sets the value of the slider zoom.
        /// </summary>
        /// <value>The value of the slider zoom.</value>
        public double SliderZoomValue
        {
            get { return _sliderZoomValue; }
            set
            {
                // double.Equals treats NaN as equal to NaN, so assigning NaN twice raises only one
                // notification.
                if (_sliderZoomValue.Equals(value))
                    return;
                _sliderZoomValue = value;
                OnPropertyChanged(nameof(SliderZoomValue));
            }
        }

        /// <summary>
        /// Gets the solution graph.
        /// </summary>
        /// <value>The solution graph.</value>
        public ISolutionGraph SolutionGraph
        {
            get { return _solutionGraph ?? (_solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>()); }
        }

        /// <summary>
        /// Gets the state machine client business.
        /// </summary>
        /// <value>The state machine client business.</value>
        public IStateMachineClientBusiness StateMachineClientBusiness
        {
            get { return _stateMachineClientBusiness ?? (_stateMachineClientBusiness = ServiceLocator.Current.GetInstance<IStateMachineClientBusiness>()); }
        }
        #endregion



        #region Functions
        /// <summary>
        /// Occurs when the culture of the application was changed.
        /// </summary>
        /// <param name="cultureInfo">The culture information.</param>
        private void OnLocalAppComponent(CultureInfo cultureInfo)
        {
            // This raises a name that matches no property, so listeners can refresh localized text
            // when the culture changes.
            OnPropertyChanged(LocaleTextTextChanged);
        }

        /// <summary>
        /// Occurs when a property was changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset()
        {
            // Only the device is cleared. The zoom keeps its last value, and no change
            // notification is raised because MainDevice is an auto-property.
            MainDevice = null;
        }

        /// <summary>
        /// Sets the default value of the slider zoom.
        /// </summary>
        public void SetDefaultSliderZoom(Device device)
        {
            if (null == device)
            {
                // This writes the field directly, so no PropertyChanged is raised. Bound views see
                // the new zoom only when they read the property again.
                _sliderZoomValue = DefaultSliderZoomValue;
                return;
            }

            // The property is looked up by the device's type id, so devices sharing a type share a
            // default zoom.
            ValueWithUnit potentialDistributionXAxisScaleValue = ProductService.GetArticlePropertyValue(device.DeviceTypeId, "PotentialDistributionScaleFactor");

            // A missing scale factor falls back to 1. An article value of 2.5 gives a zoom of 2.5.
            _sliderZoomValue = potentialDistributionXAxisScaleValue.IsNull ? DefaultSliderZoomValue : potentialDistributionXAxisScaleValue.AsDouble();
        }
        #endregion



        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
