using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.Helper;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.Services;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Graph;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.Windows;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ViewModels.Areas
{
	/// <summary>
	/// Base of every graphic area: holds the rendered graphic of one identifier, its size, its
	/// child areas and its network components (ports and network interfaces).
	/// </summary>
	public abstract class GraphicBaseViewModel : ViewModelBase, IGraphicPresenterArea
	{
		/// <summary>
		/// Space kept around each port and network interface symbol, before scaling.
		/// </summary>
		public static readonly Thickness PortAndNetworkInterfaceMargin = new Thickness(2);

		private static readonly string[] BigPlugTypes =
		{
			"PlugType_IE_LC_Port", "PlugType_PB_RS485", "PlugType_IE_SC_RJ_POF", "PlugType_IE_SC_RJ_POF_PRO", "PlugType_PB_BFOC", "PlugType_PB_BFOC_PL"
		};

		private double? _graphicHeight;
		private double? _graphicWidth;
		private bool _hasImage;
		private ObservableCollection<IGraphicPresenterArea> _subImageAreas = new ObservableCollection<IGraphicPresenterArea>();

		protected GraphicBaseViewModel(GraphicMetaInfos graphicMetaInfos)
		{
			GraphicMetaInfo = graphicMetaInfos;
			ImageType = graphicMetaInfos.ImageType;
			GraphicProperties = new RenderedGraphicProperties();
			ActionFields = new List<IGraphicPresenterArea>();
			GraphicScaleFactor = 1.0;
		}

		public GraphicMetaInfos GraphicMetaInfo { get; private set; }

		/// <summary>
		/// Starts as the meta infos' image type; an area may draw with another one.
		/// </summary>
		public ImageTypes ImageType { get; protected set; }

		public IProductService ProductService => GraphicMetaInfo.ProductService;

		public ILogger Logger => GraphicMetaInfo.Logger;

		public ISolutionGraph SolutionGraph => GraphicMetaInfo.SolutionGraph;

		internal IGraphicService GraphicService => ServiceLocator.Current.GetInstance<IGraphicService>();

		public IEnumerable<IGraphicPresenterArea> ActionFields { get; protected set; }

		public virtual Tuple<double, double> AreaPosition => new Tuple<double, double>(HorizontalOffset, VerticalOffset);

		public virtual Tuple<double, double> AreaSize => new Tuple<double, double>(GraphicWidth ?? 0, GraphicHeight ?? 0);

		public RenderedGraphicProperties GraphicProperties { get; private set; }

		public double? GraphicHeight
		{
			get { return _graphicHeight; }
			set
			{
				_graphicHeight = value;
				RaisePropertyChanged(() => GraphicHeight);
			}
		}

		public double? GraphicWidth
		{
			get { return _graphicWidth; }
			set
			{
				_graphicWidth = value;
				RaisePropertyChanged(() => GraphicWidth);
			}
		}

		public double GraphicScaleFactor { get; set; }

		/// <summary>
		/// What the view draws: the full path of the graphic, or a graphic object set by the area.
		/// </summary>
		public object GraphicSource { get; set; }

		/// <summary>
		/// Offset of the area inside its parent area.
		/// </summary>
		public double HorizontalOffset { get; set; }

		public double VerticalOffset { get; set; }

		/// <summary>
		/// Template of the graphic, naming its areas; empty without a graphic.
		/// </summary>
		public string GraphicTemplateId { get; private set; }

		public bool HasImage
		{
			get { return _hasImage; }
			set
			{
				_hasImage = value;
				RaisePropertyChanged(() => HasImage);
			}
		}

		/// <summary>
		/// The key of the image: the base id followed by the identifier of the area.
		/// </summary>
		public virtual string ImageId => GetBaseImageId() + GetIdentifierId();

		public bool IsEmptyGraphic { get; private set; }

		public IEnumerable<GraphicBaseViewModel> NetworkComponents { get; set; }

		public ObservableCollection<IGraphicPresenterArea> SubImageAreas
		{
			get { return _subImageAreas; }
			set
			{
				_subImageAreas = value;
				RaisePropertyChanged(() => SubImageAreas);
			}
		}

		public abstract IIdentifiable<string> GetIdentifiable();

		public abstract string GetIdentifierId();

		public abstract object ExportImage(ImageEncoders imageEncoder = ImageEncoders.Png, ImageExportFormats outputFormat = ImageExportFormats.ByteArray, double resolution = 96);

		public abstract void ExportImageAsync(Action<object> exportCompletedCallBack, ImageEncoders imageEncoder = ImageEncoders.Png, ImageExportFormats outputFormat = ImageExportFormats.ByteArray, double resolution = 96);

		public abstract void RefreshPresenter();

		public virtual IEnumerable<IGraphicPresenterArea> GetNetworkComponents()
		{
			return NetworkComponents ?? Enumerable.Empty<IGraphicPresenterArea>();
		}

		/// <summary>
		/// Scales the own network components; the sub areas are left to the overrides.
		/// </summary>
		internal virtual void ResizeNetworkComponents(double resizeCoefficient)
		{
			foreach (var networkComponent in NetworkComponents ?? Enumerable.Empty<GraphicBaseViewModel>())
			{
				networkComponent.ResizeNetworkComponents(resizeCoefficient);
			}
		}

		/// <summary>
		/// Sizes the sub areas of the whole tree; areas that place sub areas override this.
		/// </summary>
		public virtual void ResizeSubImageAreas()
		{
			foreach (var subImageArea in SubImageAreas.OfType<GraphicBaseViewModel>())
			{
				subImageArea.ResizeSubImageAreas();
			}
		}

		/// <summary>
		/// The network types whose interfaces and ports an image type shows.
		/// </summary>
		internal IEnumerable<string> GetNetworkTypesForImageType(ImageTypes imageType)
		{
			switch (imageType)
			{
				case ImageTypes.HardwareAttachment:
				case ImageTypes.IpModuleImage:
				case ImageTypes.Dc24VoltAtRack:
				case ImageTypes.Dc24VoltImage:
					return NetworkTypes.Dc24VoltTypes;
				case ImageTypes.NetworkMap:
				case ImageTypes.AdvancedNetworkMap:
				case ImageTypes.PhysicalPorts:
				case ImageTypes.NetworkModuleAtRack:
				case ImageTypes.NetworkModuleImage:
				case ImageTypes.NetworkPortAtRack:
					return NetworkTypes.LogicalPhysicalTypes;
				default:
					return Enumerable.Empty<string>();
			}
		}

		/// <summary>
		/// Ports with a plug wider than an RJ45 one; with one of them the symbols go in three rows
		/// instead of four.
		/// </summary>
		internal bool IsBigPort(GraphElement networkItem)
		{
			return BigPlugTypes.Contains((networkItem as Port)?.PlugTypeGroup);
		}

		/// <summary>
		/// Sub ids that another sub id already contains; they are drawn by that one.
		/// </summary>
		protected IEnumerable<IdentifierComposite> CalculateRemovableSubIds(IdentifierComposite identifier)
		{
			var nestedIds = identifier.SubIds.SelectMany(subId => subId.SubIds).Select(subId => subId.Id).ToList();
			return identifier.SubIds.Where(subId => nestedIds.Contains(subId.Id)).ToList();
		}

		/// <summary>
		/// Places each sub area in the area of this graphic's template that bears its identifier.
		/// </summary>
		protected void CalculateGraphicAreas(IdentifierComposite identifier, IEnumerable<GraphicBaseViewModel> subAreas)
		{
			if (string.IsNullOrEmpty(GraphicTemplateId)) return;

			var areaProperties = GraphicService.GetGraphicAreaProperties(GraphicTemplateId).ToList();
			foreach (var subArea in subAreas)
			{
				var suitableAreaProperties = areaProperties.Where(property => property.AreaName == subArea.GetIdentifierId()).ToList();
				if (suitableAreaProperties.Any())
				{
					GraphicVisualizationHelper.SetStandardImageProperties(suitableAreaProperties, this, subArea);
				}
			}
		}

		/// <summary>
		/// Image type, graphic path and size, e.g. "Default_c:\images\rack.png_Size:100x200_".
		/// </summary>
		protected string GetBaseImageId()
		{
			return string.Format("{0}_{1}_Size:{2}x{3}_", ImageType, GraphicProperties.GraphicPath, GraphicHeight, GraphicWidth);
		}

		/// <summary>
		/// Uses the first of the image types (the meta infos' type when none is given) that has a
		/// graphic for the identifier; without any, the empty graphic of the fallback type is used.
		/// </summary>
		protected void DefineNormalImagePresenter(string identifier, FallbackImageTypes fallbackImageType, params ImageTypes[] imageTypes)
		{
			foreach (var imageType in imageTypes.Length == 0 ? new[] { ImageType } : imageTypes)
			{
				var properties = GraphicService.GetGraphicProperties(identifier, imageType);
				var fullPath = properties == null ? null : GraphicService.GetGraphicFullPath(properties);
				if (string.IsNullOrEmpty(fullPath)) continue;

				DefinePresenter(properties, fullPath);
				return;
			}

			DefineEmptyImagePresenter(fallbackImageType);
		}

		protected void DefineEmptyImagePresenter(FallbackImageTypes fallbackImageType)
		{
			var properties = GraphicService.GetEmptyGraphicInfo(fallbackImageType);
			DefinePresenter(properties, GraphicService.GetGraphicFullPath(properties));
			IsEmptyGraphic = true;
		}

		/// <summary>
		/// Clears graphic, size, sub areas and network components before a presenter is defined anew.
		/// </summary>
		protected void ResetPresenter()
		{
			GraphicProperties = new RenderedGraphicProperties();
			GraphicSource = null;
			GraphicTemplateId = null;
			GraphicScaleFactor = 1.0;
			GraphicWidth = null;
			GraphicHeight = null;
			HasImage = false;
			IsEmptyGraphic = false;
			NetworkComponents = null;
			SubImageAreas = new ObservableCollection<IGraphicPresenterArea>();
		}

		public override void Dispose()
		{
			base.Dispose();

			foreach (var subImageArea in SubImageAreas)
			{
				subImageArea.Dispose();
			}

			SubImageAreas.Clear();
			NetworkComponents = null;
		}

		private void DefinePresenter(GraphicProperties properties, string fullPath)
		{
			GraphicProperties = new RenderedGraphicProperties { GraphicPath = fullPath };
			GraphicSource = fullPath;
			GraphicTemplateId = properties.TemplateId;
			GraphicScaleFactor = properties.ScaleFactor;
			HasImage = !string.IsNullOrEmpty(fullPath);
			if (!HasImage) return;

			var dimension = GraphicsDimensionsCache.GetImageDimension(fullPath);
			GraphicWidth = dimension.Item1 * properties.ScaleFactor;
			GraphicHeight = dimension.Item2 * properties.ScaleFactor;
		}
	}
}
