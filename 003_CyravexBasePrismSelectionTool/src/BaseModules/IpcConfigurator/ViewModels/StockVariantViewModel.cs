using Cyravex.Base.Services;
using Cyravex.Business.ProductDefinition.Model.Ipc;
using Cyravex.Graph;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ViewModels
{
    /// <inheritdoc />
    /// <summary>
    ///     View model for Stock Variants
    /// </summary>
    public class StockVariantViewModel : ViewModelBase
    {
        #region protected member

        private IIpcService _ipcService;

        private IXGraph _ipcStructure;

        private PreConfiguredIpc _preConfiguredIpc;

        #endregion

        #region constructor

        /// <summary>
        ///     Initializes a new instance of the <see cref="StockVariantViewModel" /> class.
        /// </summary>
        /// <param name="preConfiguredIpc">The pre configured IPC.</param>
        /// <param name="ipcStructure">The ipc structure.</param>
        /// <param name="ipcService">The ipc service.</param>
        public StockVariantViewModel(PreConfiguredIpc preConfiguredIpc, IXGraph ipcStructure,
            IIpcService ipcService)
        {
            _preConfiguredIpc = preConfiguredIpc;
            _ipcStructure = ipcStructure;
            _ipcService = ipcService;
        }

        #endregion

        #region public properties

        /// <summary>
        ///     Gets the display text.
        /// </summary>
        public string DisplayName
        {
            // Built from StockName and Mlfb, e.g. "Name (ABC)"; reading it after Dispose throws
            // because the fields are cleared.
            get { return ToString(); }
        }

        /// <summary>
        ///     Gets the MLFB.
        /// </summary>
        public string Mlfb
        {
            get { return _preConfiguredIpc.Mlfb; }
        }

        /// <summary>
        ///     Gets the name of the stock.
        /// </summary>
        public string StockName
        {
            // Resolved on every read rather than cached, so the text follows the current service
            // state.
            get { return _ipcService.GetLocaleText(_ipcStructure, _preConfiguredIpc, TextTypes.Name); }
        }

        #endregion

        #region public methods

        /// <summary>
        ///     Dispose this view model.
        /// </summary>
        public override void Dispose()
        {
            // Base Dispose is not called here; only the references are released.
            _preConfiguredIpc = null;
            _ipcService = null;
            _ipcStructure = null;
        }

        /// <summary>
        ///     Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        ///     A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return $"{StockName} ({Mlfb})";
        }

        #endregion
    }
}
