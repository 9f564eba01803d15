/*
 * Works out how much canvas room each device takes in a network view and which rectangles placed
 * devices already cover. GetAllOccupiedAreas asks GetDeviceSize for every placed device.
 * GetDeviceSize first reads a size stored on the device for that view, and only when none is
 * stored computes one from the device's graphic and writes it back, so later calls reuse it. The
 * image type decides which of three property sets holds the size: logical, physical or DC 24 V.
 * Any other image type throws NetworkConfiguratorException. Graphic presenters come from
 * GraphicPresenterFactory, with services fetched from the ServiceLocator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ViewModels.Areas;
using Cyravex.Windows;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Logging;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;
namespace Cyravex.Base.Prism.SelectionTool.Helper
{
    /// <summary>
    /// Helper for auto placement of network configurator
    /// </summary>
    public static class NetworkConfiguratorPlacementHelper
    {
        /// <summary>
        /// Takes the raw size from a pre-calculated view model, or else from a PNG exported at 96
        /// dpi. It scales that size to the fixed device height keeping the aspect ratio, raises the
        /// width to the minimum if needed, and adds margins. Example: a raw graphic twice as wide
        /// as tall becomes DeviceHeight high and 2 × DeviceHeight wide, if that is at least
        /// MinGraphicWidth, and then 60 wider and 100 higher.
        /// </summary>
        private static Size CalculateDeviceSize(Device device, ISolutionGraph solutionGraph, ImageTypes imageType)
        {
            var graphicPresenter = GetGraphicPresenter(device, solutionGraph, imageType);
            Size rawDeviceSize;
            var preCalculatedGraphicViewModel = graphicPresenter as PreCalculatedGraphicViewModel;
            if (preCalculatedGraphicViewModel != null)
            {
                rawDeviceSize = new Size(preCalculatedGraphicViewModel.TotalWidth, preCalculatedGraphicViewModel.TotalHeight);
            }
            else
            {
                // At 96 dpi, a BitmapSource's Width and Height in device-independent units equal
                // its pixel counts.
                var bitmapSource = graphicPresenter.ExportImage(ImageEncoders.Png, ImageExportFormats.Picture, 96) as BitmapSource;
                // A presenter whose export is not a BitmapSource aborts the size calculation with
                // this exception.
                if (bitmapSource == null) throw new NetworkConfiguratorException("bitmapSource not found");
                rawDeviceSize = new Size(bitmapSource.Width, bitmapSource.Height);
            }
            var factor = LayoutConstants.Device.DeviceHeight / rawDeviceSize.Height; // normalize for 100 pixel height
            rawDeviceSize.Height = LayoutConstants.Device.DeviceHeight;
            rawDeviceSize.Width = rawDeviceSize.Width * factor;
            if(rawDeviceSize.Width < LayoutConstants.Device.MinGraphicWidth)
            {
                rawDeviceSize.Width = LayoutConstants.Device.MinGraphicWidth;
            }
            // Margins are added after scaling and clamping, so they are never scaled themselves.
            rawDeviceSize.Width += 60; // margin to left and right
            rawDeviceSize.Height += 100;
            // Logical views get this extra top space in addition to the fixed height margin added
            // above.
            if (imageType == ImageTypes.LogicalGraphic || imageType == ImageTypes.NetworkLogical)
            {
                rawDeviceSize.Height += LayoutConstants.Device.Margin.TopExtraForLogicalNetworkView; // because of dynamic height no margin is needed
            }
            return rawDeviceSize;
        }

        /// <summary>
        /// Gets all the occupied areas as reported by <paramref name="networkPlacementSelector"/>
        /// </summary>
        /// <param name="solutionGraph"></param>
        /// <param name="networkPlacementSelector"></param>
        /// <returns></returns>
        public static Dictionary<Device, Rect> GetAllOccupiedAreas(
            ISolutionGraph solutionGraph, Func<Device, NetworkPlacement> networkPlacementSelector, ImageTypes imageType)
        {
            // Only devices with IsPlaced set and both coordinates present are counted. Each
            // rectangle starts at the stored position and takes its size from GetDeviceSize, so
            // this call also stores sizes for devices that had none.
            var devices = solutionGraph.GetIdentifiables<Device>().ToList();
            var occupiedAreas = new Dictionary<Device, Rect>();
            foreach (var device in devices)
            {
                var placement = networkPlacementSelector(device);
                if (placement.IsPlaced)
                {
                    if (placement.X != null && placement.Y != null)
                    {
                        var size = GetDeviceSize(device, solutionGraph, imageType);
                        occupiedAreas.Add(device, new Rect(placement.X.Value, placement.Y.Value, size.Width, size.Height));
                    }
                }
            }
            return occupiedAreas;
        }

        /// <summary>
        /// Gets persisted size or calculates and persists it
        /// </summary>
        /// <param name="device"></param>
        /// <param name="solutionGraph"></param>
        /// <param name="imageType"></param>
        /// <returns></returns>
        public static Size GetDeviceSize(Device device, ISolutionGraph solutionGraph, ImageTypes imageType)
        {
            // A stored size is used only if both width and height are set for this image type;
            // otherwise it is recalculated and stored for the next call.
            var size = GetPersistedDeviceSize(device, imageType);
            if (size == null)
            {
                size = CalculateDeviceSize(device, solutionGraph, imageType);
                PersistDeviceSize(device, imageType, size.Value);
            }
            return size.Value;
        }

        /// <summary>
        /// Gets correct graphic by device type
        /// </summary>
        /// <param name="article"></param>
        /// <param name="fallbackDeviceType"></param>
        /// <param name="solutionGraph"></param>
        /// <returns></returns>
        public static IGraphicPresenterArea GetGraphicPresenter(Article article, string fallbackDeviceType, ISolutionGraph solutionGraph)
        {
            // A null article yields null. The first lookup goes by the article with
            // ImageTypes.Logical. A presenter that exists but shows an empty graphic is disposed
            // before the second lookup, which goes by the article number and may use the fallback
            // device type.
            if (null == article) return null;

            var productService = ServiceLocator.Current.GetInstance<IProductService>();
            var logger = ServiceLocator.Current.GetInstance<ILogger>();

            var metaInfos = new GraphicMetaInfos(solutionGraph, productService, logger, ImageTypes.Logical/*logical means here without switch or sidebar*/);
            IGraphicPresenterArea presenterArea = GraphicPresenterFactory.GetGraphicPresenter(article, metaInfos);
            if (presenterArea != null && !presenterArea.IsEmptyGraphic)
            {
                return !presenterArea.IsEmptyGraphic ? presenterArea : null;
            }

            // not a device?
            if (presenterArea != null)
            {
                presenterArea.Dispose();
            }

            // An empty fallback leaves whatever FallbackIdentifier the meta infos already hold.
            if (!string.IsNullOrEmpty(fallbackDeviceType))
            {
                metaInfos.FallbackIdentifier = fallbackDeviceType;
            }
            presenterArea = GraphicPresenterFactory.GetGraphicPresenter(article.Mlfb, metaInfos);
            // This returns null if the factory returns null on the fallback lookup.
            return presenterArea == null || presenterArea.IsEmptyGraphic ? null : presenterArea;

        }

        /// <summary>
        /// Gets correct graphic by device type
        /// </summary>
        /// <param name="device"></param>
        /// <param name="solutionGraph"></param>
        /// <param name="imageType"></param>
        /// <returns></returns>
        public static IGraphicPresenterArea GetGraphicPresenter(Device device, ISolutionGraph solutionGraph, ImageTypes imageType)
        {
            // Unlike the article overload, this returns the factory's result as it is, which may
            // be null or an empty graphic; the device type id is always set as the fallback
            // identifier.
            if (null == device) return null;

            var productService = ServiceLocator.Current.GetInstance<IProductService>();
            var logger = ServiceLocator.Current.GetInstance<ILogger>();

            var metaInfos = new GraphicMetaInfos(solutionGraph, productService, logger, imageType);
            metaInfos.FallbackIdentifier = device.DeviceTypeId;
            return GraphicPresenterFactory.GetGraphicPresenter(device, metaInfos);
        }

        /// <summary>
        /// The mapping here must match PersistDeviceSize, or sizes would be written to one property
        /// set and looked for in another. ImageTypes.Logical, which the article overload uses, is
        /// not among the handled types and throws.
        /// </summary>
        private static Size? GetPersistedDeviceSize(Device device, ImageTypes imageType)
        {
            switch (imageType)
            {
                case ImageTypes.LogicalGraphic:
                case ImageTypes.NetworkLogical:
                    // A size counts as stored only when both dimensions are present; if either is
                    // missing, the size is recalculated.
                    return device.LogicalNetworkProperties.Width != null && device.LogicalNetworkProperties.Height != null
                        ? (Size?) new Size(device.LogicalNetworkProperties.Width.Value, device.LogicalNetworkProperties.Height.Value)
                        : null;
                case ImageTypes.PhysicalGraphic:
                case ImageTypes.NetworkTopological:
                    return device.PhysicalNetworkProperties.Width != null && device.PhysicalNetworkProperties.Height != null
                        ? (Size?) new Size(device.PhysicalNetworkProperties.Width.Value, device.PhysicalNetworkProperties.Height.Value)
                        : null;
                case ImageTypes.Power:
                case ImageTypes.NetworkDc24:
                    return device.Dc24VoltProperties.Width != null && device.Dc24VoltProperties.Height != null
                        ? (Size?) new Size(device.Dc24VoltProperties.Width.Value, device.Dc24VoltProperties.Height.Value)
                        : null;
                default:
                    throw new NetworkConfiguratorException("unknown imageType");
            }
        }

        /// <summary>
        /// Writes both dimensions into the property set that GetPersistedDeviceSize reads for the
        /// same image type.
        /// </summary>
        private static void PersistDeviceSize(Device device, ImageTypes imageType, Size size)
        {
            switch (imageType)
            {
                case ImageTypes.LogicalGraphic:
                case ImageTypes.NetworkLogical:
                    device.LogicalNetworkProperties.Width = size.Width;
                    device.LogicalNetworkProperties.Height = size.Height;
                    break;
                case ImageTypes.PhysicalGraphic:
                case ImageTypes.NetworkTopological:
                    device.PhysicalNetworkProperties.Width = size.Width;
                    device.PhysicalNetworkProperties.Height = size.Height;
                    break;
                case ImageTypes.Power:
                case ImageTypes.NetworkDc24:
                    device.Dc24VoltProperties.Width = size.Width;
                    device.Dc24VoltProperties.Height = size.Height;
                    break;
                default:
                    throw new NetworkConfiguratorException("unknown imageType");
            }
        }
    }
}
