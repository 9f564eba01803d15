/*
 * Builds the drawable presenter for a device, a device type or a device family, and the image key
 * and export around it. Each constructor stores one source object and defines a presenter;
 * RefreshPresenter rebuilds it later from whichever source is still set. For a device, ImageType
 * decides the outcome: a plain product image, a rack view whose sub-areas are racks, or a network
 * view. The network view fills SubImageAreas with racks or articles and attaches interfaces or
 * ports to them. The rack distance and orientation, SubImageAreas and NetworkComponents are the
 * shared state that these steps set, and that resizing, GetNetworkComponents and export read
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Windows;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Graph;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.Helper;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.Views;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Collections.Generic;
using Cyravex.Windows;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ViewModels.Areas
{
    /// <summary>
    /// Each constructor sets exactly one of the three source fields, and ImageId and
    /// RefreshPresenter check them in a fixed order to decide what is drawn.
    /// </summary>
    public class DeviceViewModel : GraphicBaseViewModel
    {
        #region fields
        private Device _device;
        private DeviceFamily _deviceFamily;
        private DeviceType _deviceType;

        /// <summary>
        /// Start values for rack layout; DefineMdcImage may replace them from template properties
        /// and DefineNetworkViewImage always sets them to 0 and Horizontal.
        /// </summary>
        private double _rackDistance = 20;
        private AreaOrientations _rackOrientation = AreaOrientations.Vertical;
        #endregion

        #region constructor
        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="deviceType"></param>
        /// <param name="graphicMetaInfos"></param>
        public DeviceViewModel(DeviceType deviceType, GraphicMetaInfos graphicMetaInfos)
            : base(graphicMetaInfos)
        {
            _deviceType = deviceType;

            if (null != _deviceType)
            {
                // A device type is looked up by its ProductType, with the device fallback image
                // used when no image matches.
                DefineNormalImagePresenter(
                    _deviceType.ProductType, FallbackImageTypes.Device, GraphicMetaInfo.ImageType);
            }
            else
            {
                DefineEmptyImagePresenter(FallbackImageTypes.Device);
            }
        }

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="deviceFamily"></param>
        /// <param name="graphicMetaInfos"></param>
        public DeviceViewModel(DeviceFamily deviceFamily, GraphicMetaInfos graphicMetaInfos)
            : base(graphicMetaInfos)
        {
            _deviceFamily = deviceFamily;

            if (null != _deviceFamily)
            {
                // A family is looked up by its Name instead of a product type.
                DefineNormalImagePresenter(_deviceFamily.Name, FallbackImageTypes.Device, GraphicMetaInfo.ImageType);
            }
            else
            {
                DefineEmptyImagePresenter(FallbackImageTypes.Device);
            }
        }

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="device"></param>
        /// <param name="graphicMetaInfos"></param>
        public DeviceViewModel(Device device, GraphicMetaInfos graphicMetaInfos)
            : base(graphicMetaInfos)
        {
            _device = device;
            // All per-image-type branching for a device, including the null case, lives in
            // DefineDeviceImagePresenter so RefreshPresenter can reuse it.
            DefineDeviceImagePresenter(device);
        }

        #endregion

        #region properties

        /// <summary>
        /// The key combines the base id with the source object, so presenters of different sources
        /// or network states get distinct ids. If no source is set, for example after Dispose or
        /// when a null device was passed, the getter throws.
        /// </summary>
        public override string ImageId
        {
            get
            {
                var id = GetBaseImageId();
                if (null != _device)
                {
                    // network stuff
                    if (GraphicMetaInfo.ImageType == ImageTypes.HardwareAttachment ||
                        GraphicMetaInfo.ImageType == ImageTypes.AdvancedNetworkMap ||
                        GraphicMetaInfo.ImageType == ImageTypes.NetworkMap ||
                        GraphicMetaInfo.ImageType == ImageTypes.PhysicalPorts)
                    {
                        // The query is lazy and only enumerated by string.Join below. With base id
                        // "B", one interface "i1" in network "n1", device type "D" and articles
                        // "a1" and "a2", the result is "Bi1_in_n1_Device_D_a1a2".
                        var artIds = SolutionGraph.GetArticles(_device).Select(art => art.Id);
                        var networkRelations = NetworkHelper.GetNetworkInterfaces(SolutionGraph, _device);
                        foreach (var networkRelation in networkRelations)
                        {
                            var network = NetworkHelper.GetNetwork(SolutionGraph, networkRelation);
                            // When an interface has no network, the null-conditional yields null,
                            // which string.Format writes as an empty string, giving "i1_in_".
                            id += string.Format("{0}_in_{1}", networkRelation.Id, network?.Id);
                        }
                        return string.Format("{0}_Device_{1}_{2}", id, _device.DeviceTypeId,
                                             string.Join(string.Empty, artIds));
                    }
                }

                // Non-network image types of a device use only the device type id, so two devices
                // of the same type share a key.
                if (null != _device) return id + "Device_" + _device.DeviceTypeId;
                if (null != _deviceType) return id + "DeviceType_" + _deviceType.ProductType;
                if (null != _deviceFamily) return id + "DeviceFamily_" + _deviceFamily.Name;
                throw new NotImplementedException("Not specified");
            }
        }

        /// <summary>
        /// Raises change notification on every set, even when the value is unchanged.
        /// </summary>
        public double RackDistance
        {
            get { return _rackDistance; }
            set
            {
                _rackDistance = value;
                RaisePropertyChanged(() => RackDistance);
            }
        }

        public AreaOrientations RackOrientation
        {
            get { return _rackOrientation; }
            set
            {
                _rackOrientation = value;
                RaisePropertyChanged(() => RackOrientation);
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// For each article area, keeps only the article's interfaces whose network type is in
        /// networkTypes, sorted by their position in the article, and hands them to that area.
        /// </summary>
        private void AddNetworkInterfaces(IEnumerable<ArticleViewModel> articleAreas, IEnumerable<string> networkTypes)
        {
            foreach (var articleArea in articleAreas)
            {
                var networkInterfaces = Cyravex.Business.SelectionTool.Model.ArticleHelper.GetNetworkInterfaces(GraphicMetaInfo.SolutionGraph, articleArea.Article);
                networkInterfaces = networkInterfaces
                    .Where(ni => networkTypes.Contains(ni.NetworkType))
                    .OrderBy(ni => ni.PositionInArticle);
                articleArea.AddNetworkInterfaces(networkInterfaces);
            }
        }

        /// <summary>
        /// Replaces NetworkComponents with a new collection. The device's interfaces are filtered
        /// by network type and ordered by position in the article, and each is wrapped in a
        /// NetworkInterfaceViewModel.
        /// </summary>
        private void AddNetworkInterfaces(Device device, IEnumerable<string> networkTypes)
        {
            NetworkComponents = new ObservableCollection<NetworkInterfaceViewModel>(
                NetworkHelper.GetNetworkInterfaces(GraphicMetaInfo.SolutionGraph, device)
                    .Where(ni => networkTypes.Contains(ni.NetworkType))
                    .OrderBy(ni => ni.PositionInArticle)
                    .Select(networkInterface => new NetworkInterfaceViewModel(networkInterface, GraphicMetaInfo)));
        }

        /// <summary>
        /// Flattens every interface of the device into its ports, and keeps ports whose interface
        /// has a logical or physical network type.
        /// </summary>
        private void AddPorts(Device device)
        {
            NetworkComponents = new ObservableCollection<PortViewModel>(
                NetworkHelper.GetNetworkInterfaces(GraphicMetaInfo.SolutionGraph, device)
                    .SelectMany(networkInterface => NetworkHelper.GetPorts(GraphicMetaInfo.SolutionGraph, networkInterface))
                    .Where(port => NetworkTypes.LogicalPhysicalTypes.Contains(port.NetworkInterface.NetworkType))
                    .Select(port => new PortViewModel(port, GraphicMetaInfo)));
        }

        /// <summary>
        /// Appends to the existing SubImageAreas rather than replacing them. A rack is added only
        /// when it has at least one NetworkInterface child, so racks without interfaces are not
        /// drawn.
        /// </summary>
        private void AddRacksSubAreasWithNetworkInterfaceArticles(IEnumerable<Rack> racks)
        {
            if (SubImageAreas == null)
            {
                SubImageAreas = new ObservableCollection<IGraphicPresenterArea>();
            }

            foreach (var rack in racks)
            {
                var networkInterfaceArticle = SolutionGraph.GetChildren<NetworkInterface>(rack, false).Any();
                if (networkInterfaceArticle)
                {
                    SubImageAreas.Add(new RackViewModel(rack, GraphicMetaInfo));
                }
            }
        }

        /// <summary>
        /// Attaches components directly to the device area: 24 V DC interfaces for hardware
        /// attachment, logical or physical interfaces for both network maps, and ports for the port
        /// view. Other image types leave NetworkComponents unchanged.
        /// </summary>
        private void CalculateNetworkComponentsArea(Device device)
        {
            switch (ImageType)
            {
                case ImageTypes.HardwareAttachment:
                    AddNetworkInterfaces(device, NetworkTypes.Dc24VoltTypes);
                    break;
                case ImageTypes.NetworkMap:
                case ImageTypes.AdvancedNetworkMap:
                    AddNetworkInterfaces(device, NetworkTypes.LogicalPhysicalTypes);
                    break;
                case ImageTypes.PhysicalPorts:
                    AddPorts(device);
                    break;
            }
        }

        /// <summary>
        /// Same mapping as CalculateNetworkComponentsArea, but applied to each article area rather
        /// than to the device itself.
        /// </summary>
        private void CalculateSlotsNetworkComponentsArea(IEnumerable<ArticleViewModel> articleAreas)
        {
            var type = ImageType;
            switch (type)
            {
                case ImageTypes.HardwareAttachment:
                    AddNetworkInterfaces(articleAreas, NetworkTypes.Dc24VoltTypes);
                    break;
                case ImageTypes.NetworkMap:
                case ImageTypes.AdvancedNetworkMap:
                    AddNetworkInterfaces(articleAreas, NetworkTypes.LogicalPhysicalTypes);
                    break;
                case ImageTypes.PhysicalPorts:
                    // For the port view, each article area receives only its logical or physical
                    // ports; articles without any such port are listed in removeFromList and get
                    // no ports.
                    var removeFromList = new List<ArticleViewModel>();
                    foreach (var articleArea in articleAreas)
                    {
                        var ports = Cyravex.Business.SelectionTool.Model.ArticleHelper.GetPorts(GraphicMetaInfo.SolutionGraph, articleArea.Article)
                            .Where(port => NetworkTypes.LogicalPhysicalTypes.Contains(port.NetworkInterface.NetworkType))
                            .ToList();

                        if(!ports.Any())
                        { 
                            removeFromList.Add(articleArea);
                            continue;
                        }

                        // only articles with phys ports
                        articleArea.AddPorts(ports);                        
                    }

                    //remove no ports
                    var filterArticles = SubImageAreas.ToList();
                    filterArticles.Remove(removeFromList);
                    // SubImageAreas is replaced by a new collection built from filterArticles
                    // instead of being changed in place.
                    SubImageAreas = new ObservableCollection<IGraphicPresenterArea>(filterArticles);

                    break;
            }
        }

        /// <summary>
        /// Chooses how a device is drawn from ImageType; image types without a case here leave the
        /// presenter as the base class defined it.
        /// </summary>
        private void DefineDeviceImagePresenter(Device device)
        {
            // empty device
            if (null == device)
            {
                DefineEmptyImagePresenter(FallbackImageTypes.Device);
                return;
            }

            // normal mode images
            switch (ImageType)
            {
                case ImageTypes.Default:
                    DefineNormalImagePresenter(device.ProductType, FallbackImageTypes.Device, ImageTypes.Default);
                    break;
                case ImageTypes.SchemaView:
                    DefineNormalImagePresenter(
                        device.ProductType, FallbackImageTypes.Device, new[] { ImageTypes.SchemaView });
                    break;
                case ImageTypes.RackView:
                    // Rack views read the solution graph for racks, so a missing graph fails early
                    // with a presenter exception instead of later inside DefineMdcImage.
                    if (null == SolutionGraph) throw new GraphicPresenterException("solution graph is not set.");
                    DefineMdcImage(device);
                    break;
                case ImageTypes.NetworkMap:
                case ImageTypes.PhysicalPorts:
                    // NetworkMap and PhysicalPorts take the same path and differ only through the
                    // network types returned for the image type.
                    var networkTypes = GetNetworkTypesForImageType(ImageType);
                    var networkCompatibleArticles =
                        SolutionProductHelper.GetNetworkCompatibleArticles(
                            GraphicMetaInfo.SolutionGraph, device, GraphicMetaInfo.ProductService, networkTypes)
                                             .ToList();

                    if (!networkCompatibleArticles.Any())
                    {
                        // With no compatible articles the graphic is collapsed to zero size and no
                        // sub-areas are built.
                        GraphicWidth = 0;
                        GraphicHeight = 0;
                    }
                    else
                    {
                        // Must be set before DefineNetworkViewImage, which builds article areas
                        // from GraphicMetaInfo.NetworkCompatibleArticles when the device has no
                        // racks.
                        GraphicMetaInfo.NetworkCompatibleArticles = networkCompatibleArticles;
                        DefineNetworkViewImage(device);
                    }
                    break;
                case ImageTypes.AdvancedNetworkMap:
                    var advancedNetworkTypes = GetNetworkTypesForImageType(ImageType);
                    var advancedNetworkCompatibleArticles =
                        SolutionProductHelper.GetNetworkCompatibleArticles(
                            GraphicMetaInfo.SolutionGraph, device, GraphicMetaInfo.ProductService, advancedNetworkTypes)
                                             .ToList();

                    if (!advancedNetworkCompatibleArticles.Any())
                    {
                        GraphicWidth = 0;
                        GraphicHeight = 0;
                    }
                    else
                    {
                        GraphicMetaInfo.NetworkCompatibleArticles = advancedNetworkCompatibleArticles;
                        DefineNetworkViewImage(device);
                    }
                    break;
                case ImageTypes.HardwareAttachment:
                    var dcTypes = GetNetworkTypesForImageType(ImageType);
                    var dcCompatibleArticles =
                        SolutionProductHelper.GetNetworkCompatibleArticles(
                            GraphicMetaInfo.SolutionGraph, device, GraphicMetaInfo.ProductService, dcTypes, true)
                                             .ToList();

                    if (!dcCompatibleArticles.Any())
                    {
                        GraphicWidth = 0;
                        GraphicHeight = 0;
                    }
                    else
                    {
                        GraphicMetaInfo.NetworkCompatibleArticles = dcCompatibleArticles;
                        DefineNetworkViewImage(device);
                    }
                    break;
            }
        }

        /// <summary>
        ///     Define device mdc view image presenter
        /// </summary>
        /// <param name="device">The device.</param>
        private void DefineMdcImage(Device device)
        {
            if (null == device)
            {
                return;
            }

            // Rack view images are keyed by the device type id, not the product type, and fall
            // back to the unknown image.
            DefineNormalImagePresenter(
                device.DeviceTypeId, FallbackImageTypes.Unknown, new[] { ImageTypes.RackView });

            // set rack configuration distance and orientation
            if (!string.IsNullOrEmpty(GraphicTemplateId))
            {
                // Template properties are grouped per area name; only areas whose type is Rack are
                // used to set the rack layout.
                var grapgicAreaProperties = GraphicService.GetGraphicAreaProperties(GraphicTemplateId);
                foreach (var grapgicAreaEntry in grapgicAreaProperties.GroupBy(item => item.AreaName))
                {
                    if (GraphicService.GetGraphicAreaType(grapgicAreaEntry.Key) != AreaTypes.Rack) continue;

                    var rackMargin =
                            grapgicAreaEntry.FirstOrDefault(
                                item => item.PropertyEnum == AreaPropertyKeys.RackMargin);
                    if (null != rackMargin)
                    {
                        // Invariant culture makes a stored value such as "12.5" parse as twelve
                        // and a half regardless of the user's regional settings.
                        RackDistance = Convert.ToDouble(rackMargin.Value, CultureInfo.InvariantCulture);
                    }

                    var orientation =
                        grapgicAreaEntry.FirstOrDefault(
                            item => item.PropertyEnum == AreaPropertyKeys.Orientation);
                    // Only the first rack area is read: the loop ends here whether or not it has
                    // an orientation entry.
                    if (null == orientation) break;
                    // Enum.Parse is case sensitive and throws when the stored text is not an
                    // AreaOrientations name.
                    RackOrientation = (AreaOrientations)Enum.Parse(typeof (AreaOrientations), orientation.Value);
                    break;
                }
            }

            // set rack sub areas
            var deviceRacks = DeviceHelper.GetRacks(SolutionGraph, device, true)
                                    .Select(rack => new RackViewModel(rack, GraphicMetaInfo))
                                    .ToList();
            // Each rack becomes a sub-area and replaces any earlier sub-areas.
            SubImageAreas = new ObservableCollection<IGraphicPresenterArea>(deviceRacks);
        }

        private void DefineNetworkViewImage(Device device)
        {
            if (null == device)
            {
                return;
            }

            // Network views lay racks side by side with no gap, overriding the defaults and any
            // template values.
            RackDistance = 0;
            RackOrientation = AreaOrientations.Horizontal;

            var deviceRacks = DeviceHelper.GetRacks(SolutionGraph, device, true).ToList();
            if (deviceRacks.Any())
            {
                // Racks are ordered by their position in the solution graph so they appear left to
                // right in order.
                var racks =
                    deviceRacks.OrderBy(rack => RackHelper.GetRackPosition(SolutionGraph, rack)).ToList();
                AddRacksSubAreasWithNetworkInterfaceArticles(racks);
            }
            else
            {
                // Without racks, each compatible article becomes its own area, and the article's
                // image type is chosen by GetImageTypesForArticle.
                var slots = GraphicMetaInfo.NetworkCompatibleArticles.Select(article => new ArticleViewModel(
                        article, GraphicMetaInfo, null, GetImageTypesForArticle(article))).ToList();

                slots = GraphicVisualizationHelper.RepostioningArticles(ImageType, slots).ToList();
                SubImageAreas = new ObservableCollection<IGraphicPresenterArea>(slots);
                // Runs after SubImageAreas is assigned because the PhysicalPorts branch reads and
                // rebuilds SubImageAreas.
                CalculateSlotsNetworkComponentsArea(SubImageAreas.OfType<ArticleViewModel>());
            }

            // The coefficient is computed from the finished sub-areas and then pushed down two
            // levels before the height is fixed at 100.
            var resizeCoefficient = GetResizeCoefficient();
            ResizeNetworkComponents(resizeCoefficient);
            GraphicHeight = 100;
        }

        public override void Dispose()
        {
            // Clearing the source references means ImageId throws and RefreshPresenter draws the
            // empty presenter afterwards.
            base.Dispose();

            _deviceType = null;
            _deviceFamily = null;
            _device = null;
        }

        /// <summary>
        /// Renders through DeviceGraphicView with lazy rendering. Any failure is logged wrapped in
        /// a GraphicPresenterException, and the method returns null instead of throwing.
        /// </summary>
        public override object ExportImage(ImageEncoders imageEncoder = ImageEncoders.Tiff, ImageExportFormats outputFormat = ImageExportFormats.Default, double resolution = 96)
        {
            object exportedImage;
            try
            {
                var exportOptions = new GraphicExportOptions
                    {
                        Encoder = imageEncoder, 
                        Format = outputFormat, 
                        Resolution = resolution, 
                        RenderMode = RenderModes.Lazy
                    };
                exportedImage = GraphicExportHelper.GetExportImage<DeviceGraphicView>(this, exportOptions);
            }
            catch (Exception exception)
            {
                Logger.Error(
                    new GraphicPresenterException("Graphic export failed. For more information see at inner exception.", exception),
                    this);
                return null;
            }
            return exportedImage;
        }

        /// <summary>
        /// Only exceptions raised while starting the export are caught and logged here; nothing is
        /// passed to the callback in that case.
        /// </summary>
        public override void ExportImageAsync(Action<object> exportCompletedCallBack, ImageEncoders imageEncoder = ImageEncoders.Tiff, ImageExportFormats outputFormat = ImageExportFormats.Default, double resolution = 96)
        {
            try
            {
                var exportOptions = new GraphicExportOptions
                {
                    Encoder = imageEncoder, 
                    Format = outputFormat, 
                    Resolution = resolution, 
                    RenderMode = RenderModes.Lazy
                };
                GraphicExportHelper.GetExportImageAsync<DeviceGraphicView>(this, exportCompletedCallBack, exportOptions);
            }
            catch (Exception exception)
            {
                Logger.Error(
                    new GraphicPresenterException("Graphic export failed. For more information see at inner exception.", exception),
                    this);
            }
        }

        public override IIdentifiable<string> GetIdentifiable()
        {
            throw new NotImplementedException();
        }

        public override string GetIdentifierId()
        {
            // Always returns null.
            return null;
        }

        /// <summary>
        /// In network views, power supplies and panels are shown as rack images. Switch group
        /// articles and the listed device type ids keep the current image type, and all other
        /// articles use Default.
        /// </summary>
        private ImageTypes GetImageTypesForArticle(Article article)
        {
            var groupNames = ProductService.GetArticleGroupNames(article.Mlfb);
            var device = Cyravex.Business.SelectionTool.Model.ArticleHelper.GetDevice(SolutionGraph, article);

            if (IsNetworkImageType(GraphicMetaInfo.ImageType))
            {
                // Assumes the article belongs to a device; a null result from GetDevice throws
                // here or in the return expression below.
                var deviceType = device.DeviceTypeId;
                if (DeviceTypes.PowerSupplies.GetAll().Contains(deviceType) ||
                    DeviceTypes.Panel.GetAllPanels().Contains(deviceType))
                {
                    return ImageTypes.RackView; 
                }
            }

            return groupNames.Contains("Switch") ||
                   "IWLAN".Equals(device.DeviceTypeId) ||
                   "IWLAN_DistanceCalculator".Equals(device.DeviceTypeId) ||
                   "Anlagenkonfiguration".Equals(device.DeviceTypeId)
                       ? GraphicMetaInfo.ImageType
                       : ImageTypes.Default;
        }

        public override IEnumerable<IGraphicPresenterArea> GetNetworkComponents()
        {
            // Collects components from this presenter and every nested presenter, in depth-first
            // order.
            return NetworkComponentsRecursive(this);
        }

        /// <summary>
        /// Scales against a reference height of 100. If the tallest rack area or inner extent is
        /// 250, the coefficient is 2.5. An empty SubImageAreas gives 0.
        /// </summary>
        private double GetResizeCoefficient()
        {
            var height = 0.00;
            foreach (var rackArea in SubImageAreas)
            {
                height = Math.Max(height, rackArea.AreaSize.Item2);
                // Besides each rack's own height, the bottom edge of every area inside it is
                // considered, so content that overflows the rack still counts.
                height = new [] { height }.Concat(rackArea.SubImageAreas.Select(GetSubSubImageAreaHeight)).Max();
            }
            return (height / 100);
        }

        private double GetSubSubImageAreaHeight(IGraphicPresenterArea subSubImageArea)
        {
            // Returns the larger of the area's own height and the lowest child bottom edge. With
            // height 40 and a child at y 30 with height 20, the result is 50.
            return new [] { subSubImageArea.AreaSize.Item2 }.Concat(
                subSubImageArea.SubImageAreas.Select(child => child.AreaPosition.Item2 + child.AreaSize.Item2)).Max();
        }

        private static bool IsNetworkImageType(ImageTypes imageType)
        {
            return imageType == ImageTypes.HardwareAttachment ||
                   imageType == ImageTypes.NetworkMap ||
                   imageType == ImageTypes.PhysicalPorts ||
                   imageType == ImageTypes.AdvancedNetworkMap;
        }

        /// <summary>
        /// The presenter's own components come first, then those of each sub-area in collection
        /// order. Sub-areas that are not GraphicBaseViewModel are skipped together with their
        /// children.
        /// </summary>
        private IEnumerable<IGraphicPresenterArea> NetworkComponentsRecursive(GraphicBaseViewModel graphicPresenter)
        {
            var networkComponents = new List<IGraphicPresenterArea>();

            if (graphicPresenter.NetworkComponents != null)
            {
                networkComponents.AddRange(graphicPresenter.NetworkComponents);
            }

            if (graphicPresenter.SubImageAreas == null)
            {
                return networkComponents;
            }

            foreach (var subGraphicPresenter in graphicPresenter.SubImageAreas.OfType<GraphicBaseViewModel>())
            {
                networkComponents.AddRange(NetworkComponentsRecursive(subGraphicPresenter));
            }
            return networkComponents;
        }

        public override void RefreshPresenter()
        {
            // Clears the current presenter before the source checks, which run in the order
            // family, type, device. Unlike the constructors, the family and type calls pass no
            // image type.
            ResetPresenter();

            if (null != _deviceFamily)
            {
                DefineNormalImagePresenter(_deviceFamily.Name, FallbackImageTypes.Device);
                return;
            }

            if (null != _deviceType)
            {
                DefineNormalImagePresenter(_deviceType.ProductType, FallbackImageTypes.Device);
                return;
            }

            if (null != _device)
            {
                DefineDeviceImagePresenter(_device);
                return;
            }

            DefineEmptyImagePresenter(FallbackImageTypes.Device);
        }

        /// <summary>
        /// Only children and grandchildren are resized; deeper areas are reached only if those
        /// presenters pass the call further down themselves.
        /// </summary>
        internal override void ResizeNetworkComponents(double resizeCoefficient)
        {
            foreach (var childArea in SubImageAreas)
            {
                (childArea as GraphicBaseViewModel)?.ResizeNetworkComponents(resizeCoefficient);
                foreach (var childChildArea in childArea.SubImageAreas)
                {
                    (childChildArea as GraphicBaseViewModel)?.ResizeNetworkComponents(resizeCoefficient);
                }
            }

            // Stored after the children are updated so the coefficient on this presenter matches
            // what was applied below it.
            ResizeCoefficient = resizeCoefficient;
        }

        public double ResizeCoefficient
        {
            get;
            private set;
        }

        #endregion
    }
}
