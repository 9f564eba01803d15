/*
 * Builds the logical view model for a device and gives it a small device image. The image
 * presenter is created lazily from the graph, product service and logger held in the shared
 * services.
 */
using System;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Product.NetworkConfigurator2.Core;
using static Cyravex.Base.Prism.SelectionTool.BaseModules.Image.GraphicPresenterFactory;
using static Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects.GraphicMetaInfos;

namespace Cyravex.Talnedor.Product.NetworkConfigurator2.Plugins.Logical.ViewModels
{
    internal class DeviceViewModel : DeviceViewModelBase
    {
        private readonly Lazy<IGraphicPresenterArea> _graphic;

        public DeviceViewModel(Services services, INetworkConfiguratorPlugin plugin, Device component)
            : base(plugin, component)
        {
            // The device type id is set as FallbackIdentifier on the image lookup data.
            var graphicMeta = new Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects.GraphicMetaInfos(
                services.Graph,
                services.ProductService,
                services.Logger,
                ImageTypes.SmallDevice) { FallbackIdentifier = component.DeviceTypeId, };
            // The presenter is built on the first read of Graphic and reused after that.
            _graphic = new Lazy<IGraphicPresenterArea>(() => GetGraphicPresenter(component, graphicMeta));
        }

        public override IGraphicPresenterArea Graphic => _graphic.Value;
    }
}
