/*
 * Shows a rack that belongs to a panel control module. The base rack view model classifies the
 * rack and builds its slots first. This class then swaps in the module's own image and marks the
 * rack type as PanelControlRack.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Configurator.Details
{
    public class PanelControlRackViewModel : RackViewModel
    {
        private readonly Module _panelControl;
        private readonly Device _currentDevice;

        public PanelControlRackViewModel(ConfiguratorCore core, Rack rack, Module panelControl, Device currentDevice) : base(core, rack)
        {
            _panelControl = panelControl;
            _currentDevice = currentDevice;
            // The base constructor has already run here, so the slots were built under the rack's
            // own type. This graphic replaces any ArticleImage the base set.
            ArticleImage = GetControlPanelGraphic();
            RackType = RackTypes.PanelControlRack;
        }

        private IGraphicPresenterArea GetControlPanelGraphic()
        {
            var graphicInfos = new GraphicMetaInfos(ServiceHelper.SolutionGraph, ServiceHelper.ProductService, ServiceHelper.Logger, ImageTypes.Image);
            var graphic = GraphicPresenterFactory.GetGraphicPresenter(_panelControl,
                                                                                graphicInfos);
            if (!graphic.IsEmptyGraphic)
            {
                return graphic;
            }
            // Falls back to the image of the device type's BasicMlfb article property when the
            // module has no graphic of its own.
            return GraphicPresenterFactory.GetGraphicPresenter(ServiceHelper.ProductService.GetArticlePropertyValue(_currentDevice.DeviceTypeId,
                    "BasicMlfb").ToString(), graphicInfos);
        }
    }
}
