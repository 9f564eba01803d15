/*
 * Binds an existing software item and shows its name together with a localized text for its device
 * type.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Core;
using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Core.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.ViewModels.Items
{
    public class ExistingSoftwareViewModel : BaseItemViewModel
    {
        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly IProductService _productService;

        public ExistingSoftwareViewModel(SoftwareSelectorCore core, ExistingSoftware existingSoftware)
            : base(core, existingSoftware)
        {
            // Services come from the global service locator, so a locator must be configured
            // before one of these is built.
            _productService = ServiceLocator.Current.GetInstance<IProductService>();
            _localeAppComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>();
        }

        /// <summary>
        /// Hides the base Name with new, so only bindings through this type see the suffix.
        /// Example: name "X" and type text "Y" give "X (Y)".
        /// </summary>
        public new string Name => BaseItem.Name + " (" + _productService.GetIdText(BaseItem.DeviceType, _localeAppComponent.CurrentCulture, false) + ")";
    }
}
