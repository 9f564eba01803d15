/*
 * Wraps an Identifiable for display in an item-based breadcrumb, resolving its Name on every read.
 * Refresh re-announces Name so that bound views read the text again, for instance after the
 * culture changes.
 */
using Cyravex.Base.Locale;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Program.Navigation.PortalView.ViewModels.Details.BreadCrumbs
{
    /// <summary>
    /// View model of item is belonging to item-based crumbs.
    /// </summary>
    public class ItemViewModel : ViewModelBase
    {
        #region Fields

        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly IProductService _productService;
        internal readonly Identifiable Identifiable;

        #endregion

        #region Construction and Finalization

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="identifiable">The identifiable.</param>
        /// <param name="productService">The product service.</param>
        /// <param name="localeAppComponent">The service for culture info values.</param>
        public ItemViewModel(Identifiable identifiable, IProductService productService, ILocaleAppComponent localeAppComponent)
        {
            Identifiable = identifiable;
            _productService = productService;
            _localeAppComponent = localeAppComponent;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Name of the visualized element.
        /// </summary>
        public string Name
        {
            get
            {
                // Only a Device gets a type suffix, and any other Identifiable shows its plain
                // name. Example: a device named "D1" whose type text in the current culture is
                // "Pump" shows as "D1 (Pump)".
                var device = Identifiable as Device;
                if (device == null)
                {
                    return Identifiable.Name;
                }

                return $"{device.Name} ({_productService.GetDeviceTypeText(device.DeviceTypeId, _localeAppComponent.CurrentCulture)})";
            }
        }

        #endregion

        /// <summary>
        /// Name is not stored, so raising its change after the base refresh is what makes the view
        /// fetch it again.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            RaisePropertyChanged(() => Name);
        }
    }
}
