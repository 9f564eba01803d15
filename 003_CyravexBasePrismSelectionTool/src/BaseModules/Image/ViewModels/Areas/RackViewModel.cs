/*
 * Builds the view model for one rack image and picks its content from the image type, both on
 * construction and on RefreshPresenter. The content is a plain image of the rack's Mlfb, a rail
 * rack with one ArticleViewModel per slot, or a switch or extender module built as a complex rack
 * from its sub-slots. For network image types it then attaches network interfaces or ports, either
 * to the slot sub-areas or to the rack's own NetworkComponents. RackType and SlotDistance are set
 * along the way, and ResizeNetworkComponents later reads RackType to widen switch racks so their
 * ports fit a grid. Export goes through GraphicExportHelper, and failures are logged rather than
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.Helper;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Windows;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ViewModels.Areas
{
    /// <summary>
    /// Type of rack
    /// </summary>
    public enum RackTypes
    {
        Standard,
        Rail,
        Switch,
        Unknown
    }

    /// <summary>
    /// Keeps the rack being drawn and the values worked out while defining its presenter.
    /// </summary>
    public class RackViewModel : GraphicBaseViewModel
    {
        #region Private Fields
        /// <summary>
        /// Set by the constructor and set to null by Dispose; GetIdentifierId and
        /// ResizeNetworkComponents cope with null, and the Define methods return early on a null
        /// rack.
        /// </summary>
        private Rack _rack;
        /// <summary>
        /// Stays at the default Standard unless a content definition finds the group "Rack" (Rail)
        /// or "Switch"/"ExtenderModule" (Switch); only Switch enables resizing.
        /// </summary>
        private RackTypes _rackType;
        /// <summary>
        /// Set from the rack's "SlotDistance" property for rail racks in the high solution image,
        /// and fixed to 1.0 in the network views.
        /// </summary>
        private double _slotDistance;
        #endregion


        #region Public Properties
        public bool DisplaySlotNames
        {
            get
            {
                // Reads the meta info flag on every get; no change notification is raised for this
                // property.
                return (GraphicMetaInfo.DisplaySlotNumbers);
            }
        }

        public override string ImageId
        {
            get
            {
                // Rebuilt on every get, and it uses GetAllSlots rather than the GetSlots call used
                // by the content definitions.
                string imageId = GetBaseImageId() + _rack.Mlfb;

                // Entries are appended with no separator. Example: base "B", Mlfb "R", visible
                // slots 1 with module "M1" and 2 with no module give "BR1_M12_".
                RackHelper.GetAllSlots(SolutionGraph, _rack).OrderBy(slot => slot.SlotPositionInRack).Where(slot => slot.Visible)
                    .ToList().ForEach(slot =>
                imageId += slot.SlotPositionInRack + "_" + SlotHelper.GetModule(SolutionGraph, slot)?.Mlfb);
                return imageId;
            }
        }

        /// <summary>
        /// Defines the rack type
        /// </summary>
        public RackTypes RackType
        {
            get
            {
                return (_rackType);
            }
            set
            {
                _rackType = value;
                // Raises a change notification so bound views pick up the new type.
                RaisePropertyChanged(() => RackType);
            }
        }
        
        /// <summary>
        /// Contains slot width
        /// </summary>
        public double SlotDistance
        {
            get
            {
                return (_slotDistance);
            }
            set
            {
                _slotDistance = value;
                // Raises a change notification so bindings update the slot spacing.
                RaisePropertyChanged(() => SlotDistance);
            }
        }
        #endregion


        #region Constructor(s)
        public RackViewModel(Rack rack, GraphicMetaInfos graphicMetaInfos) : base(graphicMetaInfos)
        {
            _rack = rack;
            // The definition reads ImageType and GraphicMetaInfo from the base set up above, and
            // it dereferences the rack, so _rack must be assigned first.
            DefineRackImagePresenter(_rack);
        }
        #endregion


        #region Public Methods
        /// <summary>
        /// Dispose method.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // After this, GetIdentifierId and GetIdentifiable return null.
            _rack = null;
        }

        public override object ExportImage(ImageEncoders imageEncoder = ImageEncoders.Png, ImageExportFormats outputFormat = ImageExportFormats.Picture, double resolution = 96d)
        {
            try
            {
                // Same options as the async export; only the caller's encoder, format and
                // resolution vary, and rendering is always lazy.
                var exportOptions = new GraphicExportOptions
                {
                    Encoder = imageEncoder,
                    Format = outputFormat,
                    Resolution = resolution,
                    RenderMode = RenderModes.Lazy
                };

                // Renders this view model through RackGraphicView and returns whatever object the
                // helper produces for the chosen format.
                return (GraphicExportHelper.GetExportImage<Views.RackGraphicView>(this, exportOptions));
            }
            catch (Exception exception)
            {
                // The failure is wrapped with the original as inner exception and logged, and the
                // caller gets null instead of an exception.
                Logger.Error(new GraphicPresenterException("Graphic export failed. For more information see at inner exception.", exception), this);
                return (null);
            }
        }

        public override void ExportImageAsync(Action<object> exportCompletedCallBack, ImageEncoders imageEncoder = ImageEncoders.Png, ImageExportFormats outputFormat = ImageExportFormats.Picture, double resolution = 96d)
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

                // The result reaches the caller only through exportCompletedCallBack.
                GraphicExportHelper.GetExportImageAsync<Views.RackGraphicView>(this, exportCompletedCallBack, exportOptions);
            }
            catch (Exception exception)
            {
                // Only exceptions raised while this call runs are caught, and in that case the
                // callback is not called from here.
                Logger.Error(new GraphicPresenterException("Graphic export failed. For more information see at inner exception.", exception), this);
            }
        }

        public override IIdentifiable<string> GetIdentifiable()
        {
            return (_rack);
        }

        public override string GetIdentifierId()
        {
            // Null-conditional, so a disposed view model yields null instead of throwing.
            return (_rack?.Mlfb);
        }


        #endregion



        #region Internal Methods
        /// <summary>
        /// Runs the base resize first, then widens only switch racks that have at least one network
        /// item.
        /// </summary>
        internal override void ResizeNetworkComponents(double resizeCoefficient)
        {
            base.ResizeNetworkComponents(resizeCoefficient);

            if (_rack == null)
            {
                return;
            }

            if (RackType != RackTypes.Switch)
            {
                return;
            }

            List<GraphElement> networkInterfaces = GetNetworkItems(GraphicMetaInfo.ImageType).ToList();

            if (!networkInterfaces.Any())
            {
                return;
            }

            // Three rows when any item is a big port, otherwise four. Example: 10 items with no
            // big port give 4 rows and ceil(10/4) = 3 columns.
            double numberOfRows = networkInterfaces.Any(IsBigPort) ? 3 : 4;
            // numberOfRows is a double, so the division keeps its fraction before Ceiling; integer
            // division would drop the partial column.
            double numberOfColumns = Math.Ceiling(networkInterfaces.Count / numberOfRows);

            double originalWidth = GraphicWidth ?? 0;
            // The width never shrinks. With 3 columns and coefficient 1 the grid needs 16*3*1*1.35
            // = 64.8, so an original 50 becomes 64.8 and an original 80 stays.
            double calculatedWidth = Math.Max(originalWidth, 16 * numberOfColumns * resizeCoefficient * 1.35);

            // When GraphicWidth is null or zero, originalWidth is 0 and the sub area widths are
            // left unscaled.
            double resizeFactor = originalWidth > 0 ? calculatedWidth / originalWidth : 1;

            foreach (var subImageArea in SubImageAreas.OfType<GraphicBaseViewModel>())
            {
                // Sub-areas scale by the same factor, here 64.8/50 = 1.296; a sub-area whose width
                // is null stays null.
                subImageArea.GraphicWidth *= resizeFactor;
            }

            // Set after the sub-areas are scaled, because resizeFactor was taken from the old
            // width.
            GraphicWidth = calculatedWidth;

        }

        #endregion


        #region Private Methods
        /// <summary>
        /// Gives each slot's ArticleViewModel the interfaces of that slot that match the given
        /// network types; slots without a sub-area are skipped.
        /// </summary>
        private void AddNetworkInterfaces(IEnumerable<Slot> slots, IEnumerable<string> networkTypes)
        {
            // Materialized once because the types are passed again for every slot.
            var networkTypesList = networkTypes.ToList();
            foreach (var slot in slots)
            {
                var networkInterfaces = NetworkHelper.GetNetworkInterfaces(GraphicMetaInfo.SolutionGraph, slot, networkTypesList);
                var articleViewModel =
                    SubImageAreas.OfType<ArticleViewModel>().FirstOrDefault(area => area.Slot == slot);
                articleViewModel?.AddNetworkInterfaces(networkInterfaces);
            }
        }

        /// <summary>
        /// Fills the rack's own NetworkComponents rather than the slot sub-areas; image types not
        /// handled here leave NetworkComponents unchanged.
        /// </summary>
        private void CalculateRackNetworkComponentsArea()
        {
            ImageTypes imageType = ImageType;
            switch (imageType)
            {
                case ImageTypes.IpModuleImage:
                {
                    // The IP module image lists the rack's 24 V DC interfaces.
                    var networkInterfaces = NetworkHelper.GetNetworkInterfaces(GraphicMetaInfo.SolutionGraph,
                            _rack, NetworkTypes.Dc24VoltTypes, false);
                    NetworkComponents =
                        new System.Collections.ObjectModel.ObservableCollection<NetworkInterfaceViewModel>(
                            networkInterfaces.Select(
                                networkInterface => new NetworkInterfaceViewModel(networkInterface, GraphicMetaInfo)));
                    break;
                }
                case ImageTypes.NetworkModuleAtRack:
                {
                    // The network-module-at-rack view lists the rack's logical and physical
                    // interfaces.
                    var networkInterfaces = NetworkHelper.GetNetworkInterfaces(GraphicMetaInfo.SolutionGraph,
                            _rack, NetworkTypes.LogicalPhysicalTypes, false);
                    NetworkComponents =
                        new System.Collections.ObjectModel.ObservableCollection<NetworkInterfaceViewModel>(
                            networkInterfaces.Select(
                                networkInterface => new NetworkInterfaceViewModel(networkInterface, GraphicMetaInfo)));
                    break;
                }
                case ImageTypes.NetworkModuleImage:
                {
                    // Uses the same interface set as the network-module-at-rack case.
                    var networkInterfaces = NetworkHelper.GetNetworkInterfaces(GraphicMetaInfo.SolutionGraph,
                            _rack, NetworkTypes.LogicalPhysicalTypes, false);
                    NetworkComponents =
                        new System.Collections.ObjectModel.ObservableCollection<NetworkInterfaceViewModel>(
                            networkInterfaces.Select(
                                networkInterface => new NetworkInterfaceViewModel(networkInterface, GraphicMetaInfo)));
                    break;
                }
                case ImageTypes.NetworkPortAtRack:
                {
                    // The port view lists the rack's ports whose interface type is logical or
                    // physical, as PortViewModels instead of interface view models.
                    var ports = ArticleHelper.GetPorts(GraphicMetaInfo.SolutionGraph, _rack).Where(
                        port => NetworkTypes.LogicalPhysicalTypes.Contains(port.NetworkInterface.NetworkType)).ToList();
                    NetworkComponents = new System.Collections.ObjectModel.ObservableCollection<PortViewModel>(
                        ports.Select(port => new PortViewModel(port, GraphicMetaInfo)));
                    break;
                }
                case ImageTypes.Dc24VoltAtRack:
                case ImageTypes.Dc24VoltImage:
                case ImageTypes.Unknown:
                    break;
            }
        }

        /// <summary>
        /// Attaches network items to the per-slot ArticleViewModels, so SubImageAreas must already
        /// be built.
        /// </summary>
        private void CalculateSlotsNetworkComponentsArea(IEnumerable<Slot> slots)
        {
            ImageTypes imageType = ImageType;
            switch (imageType)
            {
                case ImageTypes.IpModuleImage:
                case ImageTypes.NetworkModuleImage:
                case ImageTypes.NetworkModuleAtRack:
                    AddNetworkInterfaces(slots, GetNetworkTypesForImageType(ImageType));
                    break;
                case ImageTypes.NetworkPortAtRack:
                    //We are in rack so we need to find port not the NetworkInterface
                    List<ArticleViewModel> slotsToRemove = new List<ArticleViewModel>();
                    foreach (var slot in slots)
                    {
                        // Ports are looked up on the slot's master article, not on the slot
                        // itself.
                        var masterArticle = SlotHelper.GetMasterArticle(GraphicMetaInfo.SolutionGraph, slot);

                        var ports = ArticleHelper.GetPorts(GraphicMetaInfo.SolutionGraph, masterArticle).Where(
                            port =>
                                GetNetworkTypesForImageType(ImageType)
                                    .Contains(port.NetworkInterface.NetworkType)).ToList();

                        var articleViewModel =
                            SubImageAreas.OfType<ArticleViewModel>().FirstOrDefault(area => area.Slot == slot);

                        // A slot with no sub-area, for example an empty slot filtered out earlier,
                        // is skipped.
                        if (articleViewModel == null)
                            continue;

                        // A slot whose master article has no matching port is removed from the
                        // image instead of being drawn empty.
                        if (!ports.Any())
                        {
                            slotsToRemove.Add(articleViewModel);
                            continue;
                        }

                        articleViewModel.AddPorts(ports);                        
                    }

                    // Works on a copy and then assigns a new collection rather than changing
                    // SubImageAreas in place.
                    var newSubImageAreas = SubImageAreas.ToList();
                    newSubImageAreas.Remove(slotsToRemove);
                    SubImageAreas = new System.Collections.ObjectModel.ObservableCollection<IGraphicPresenterArea>(newSubImageAreas);

                    break;
                case ImageTypes.Dc24VoltAtRack:
                case ImageTypes.Dc24VoltImage:
                case ImageTypes.Unknown:
                    break;
            }
        }

        /// <summary>
        /// Fills out further ImagePresenter data in case of complex rack.
        /// </summary>
        private void DefineComplexRack(Rack rack, List<Slot> slots)
        {
            if (null == rack)
            {
                return;
            }

            if (!slots.Any())
            {
                return;
            }

            // Defines the rack itself as a high solution image with an Unknown fallback.
            DefineNormalImagePresenter(rack.Mlfb, FallbackImageTypes.Unknown, ImageTypes.SolutionImageHigh);
            // Sub-slots are built only when a template id is present after that definition.
            if (string.IsNullOrEmpty(GraphicTemplateId))
            {
                return;
            }

            SubImageAreas = new System.Collections.ObjectModel.ObservableCollection<IGraphicPresenterArea>(GraphicVisualizationHelper.GetSubSlots(slots, this));
        }

        /// <summary>
        /// Fills out further ImagePresenter data for Rack and MDC.
        /// </summary>
        private void DefineMdcContent(Rack rack)
        {
            if (null == rack)
            {
                return;
            }

            // Only visible slots are kept, ordered by position in the rack.
            List<Slot> slots = RackHelper.GetSlots(SolutionGraph, rack).OrderBy(slot => slot.SlotPositionInRack).Where(slot => slot.Visible).ToList();
            if (!slots.Any())
            {
                // A rack without visible slots is shown as a plain article image.
                DefineNormalImagePresenter(rack.Mlfb, FallbackImageTypes.Article);
                return;
            }
            var groups = ProductService.GetArticleGroupNames(rack.Mlfb).ToList();

            if (groups.Contains("Rack"))
            {
                RackType = RackTypes.Rail;

                if (GraphicMetaInfo.WithEmptySlot)
                {
                    // With WithEmptySlot every visible slot gets a sub-area; otherwise only slots
                    // that hold a module.
                    SubImageAreas = new System.Collections.ObjectModel.ObservableCollection<IGraphicPresenterArea>(slots.Select(slot => new ArticleViewModel(slot, GraphicMetaInfo, this)));
                }
                else
                {
                    SubImageAreas = new System.Collections.ObjectModel.ObservableCollection<IGraphicPresenterArea>(slots.Where(slot => SlotHelper.HasModule(SolutionGraph, slot)).Select(slot => new ArticleViewModel(slot, GraphicMetaInfo, this)));
                }

                object slotDistanceObject = rack.GetProperty("SlotDistance");
                if (null != slotDistanceObject)
                {
                    // The invariant culture makes a string such as "2.5" parse the same under any
                    // UI culture. When the property is missing, SlotDistance keeps its previous
                    // value.
                    SlotDistance = Convert.ToDouble(slotDistanceObject, CultureInfo.InvariantCulture);
                }

                return;
            }

            if (groups.Contains("Switch") || groups.Contains("ExtenderModule"))
            {
                RackType = RackTypes.Switch;
                DefineComplexRack(rack, slots);
                return;

            }
            // Racks in none of the checked groups fall back to a plain article image.
            DefineNormalImagePresenter(rack.Mlfb, FallbackImageTypes.Article);
        }

        /// <summary>
        /// Define the Rack content
        /// </summary>
        private void DefineNetworkViewContent(Rack rack)
        {
            if (null == rack)
            {
                return;
            }

            List<Slot> slots = RackHelper.GetSlots(SolutionGraph, rack).Where(slot => slot.Visible).OrderBy(slot => slot.SlotPositionInRack).ToList();
            if (!slots.Any())
            {
                GraphicWidth = 0;
                GraphicHeight = 0;

                return;
            }
            var groups = ProductService.GetArticleGroupNames(rack.Mlfb).ToList();

            if (groups.Contains("Rack"))
            {
                //Rack containing network components should not have empty slots!!!
                var slotsWithNetworkComponents = GraphicMetaInfo.NetworkCompatibleArticles.Select(article => ArticleHelper.GetSlot(GraphicMetaInfo.SolutionGraph, article)).ToList();

                if (!slotsWithNetworkComponents.Any())
                {
                    GraphicWidth = 0;
                    GraphicHeight = 0;

                    return;
                }

                // Keeps only visible slots found in that list. Contains uses the default equality
                // of Slot.
                slots = slots.Where(slotsWithNetworkComponents.Contains).ToList();

                RackType = RackTypes.Rail;

                if (GraphicMetaInfo.WithEmptySlot)
                {                    
                    SubImageAreas = new System.Collections.ObjectModel.ObservableCollection<IGraphicPresenterArea>(slots.Select(slot => new ArticleViewModel(slot, GraphicMetaInfo, this)));
                }
                else
                {
                    SubImageAreas = new System.Collections.ObjectModel.ObservableCollection<IGraphicPresenterArea>(slots.Where(slot => SlotHelper.HasModule(SolutionGraph, slot)).Select(slot => new ArticleViewModel(slot, GraphicMetaInfo, this)));                    
                }

                // Fixed spacing here, unlike the property lookup in the solution image.
                SlotDistance = 1.0;

                // Must follow the SubImageAreas assignment, because the lookups inside find
                // sub-areas by slot.
                CalculateSlotsNetworkComponentsArea(slots);

                return;
            }

            if (groups.Contains("Switch") || groups.Contains("ExtenderModule"))
            {
                RackType = RackTypes.Switch;
                DefineComplexRack(rack, slots);

                // Runs after DefineComplexRack so the rack's own network items are added to the
                // defined presenter.
                CalculateRackNetworkComponentsArea();

                return;

            }

            // Racks in none of the checked groups become a plain image with both high and low
            // solution types, and still get their own network items.
            DefineNormalImagePresenter(rack.Mlfb, FallbackImageTypes.Article, ImageTypes.SolutionImageHigh, ImageTypes.SolutionImageLow);

            CalculateRackNetworkComponentsArea();



        }

        /// <summary>
        /// Chooses the content definition from ImageType. Other types get a plain image only when
        /// the rack has a non-empty Mlfb.
        /// </summary>
        private void DefineRackImagePresenter(Rack rack)
        {
            switch (ImageType)
            {
                case ImageTypes.SolutionImageLow:
                    DefineNormalImagePresenter(rack.Mlfb, FallbackImageTypes.Article);
                    break;
                case ImageTypes.SolutionImageHigh:
                    DefineMdcContent(rack);
                    break;
                case ImageTypes.IpModuleImage:
                case ImageTypes.NetworkModuleAtRack:
                case ImageTypes.NetworkModuleImage:
                    DefineNetworkViewContent(rack);
                    break;
                case ImageTypes.NetworkPortAtRack:
                    DefineNetworkViewContent(rack);
                    break;
                default:
                    if (! string.IsNullOrEmpty(rack.Mlfb))
                        DefineNormalImagePresenter(rack.Mlfb, FallbackImageTypes.Unknown, ImageType);
                    break;
            }
        }

        /// <summary>
        /// For the port view, interfaces are expanded into their ports. The other types return the
        /// interfaces themselves.
        /// </summary>
        private IEnumerable<GraphElement> GetNetworkItems(ImageTypes imageType)
        {

            if (imageType == ImageTypes.NetworkPortAtRack)
            {
                return
                        //For NetworkPortAtRack we have not only physical ports but also uplink etc so we need the interfaces not the ports
                        NetworkHelper.GetNetworkInterfaces(SolutionGraph, _rack,
                            GetNetworkTypesForImageType(ImageType), true)
                            .SelectMany(ni => NetworkHelper.GetPorts(SolutionGraph, ni));
            }
            else
            {
                // The network types come from the ImageType property, not from the imageType
                // argument.
                return (NetworkHelper.GetNetworkInterfaces(SolutionGraph,
                _rack,
                GetNetworkTypesForImageType(ImageType), false));
                
            }
        }



        /// <summary>
        /// Reset and define ImagePresenter.
        /// </summary>
        public override void RefreshPresenter()
        {
            // Resets first so the new definition does not build on sub-areas or sizes left over
            // from the previous one.
            ResetPresenter();
            DefineRackImagePresenter(_rack);
        }
        #endregion
    }
}
