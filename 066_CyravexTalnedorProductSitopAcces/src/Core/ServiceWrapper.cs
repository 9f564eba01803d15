/*
 * Bundles the current device with the popup, product and text services handed to the constructor,
 * and exposes them through base class properties for configurator code.
 */
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Core
{
    public class ServiceWrapper : ServiceWrapperBase
    {
        public ServiceWrapper(Device device, IPopupService popupService, IProductService productService, ITextAppComponent textAppComponent)
        {
            TextAppComponent = textAppComponent;
            CurrentDevice = device;

            PopupService = popupService;
            ProductService = productService;
        }

        public Device CurrentDevice { get; }
        
        /// <summary>
        /// The constructor does not set this, so it stays null until a caller assigns it.
        /// </summary>
        public IGroupService GroupService { get; set; }
    }
}
