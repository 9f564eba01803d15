/*
 * Wraps a graphic view model and precomputes its render layout. PreCalculationHelper splits the
 * wrapped model into positioned graphic infos, and the total size is derived from them. Each
 * info's network components are then scaled and laid out around its image. RefreshAreaInternal
 * runs the steps in a fixed order: optionally refresh the wrapped model, rebuild the infos,
 * compute the totals, place the network components, then scale the wrapped model's graphic size.
 * Most area properties just forward to the wrapped model. Export refreshes the layout first and
 * can hide the network components while the image is rendered.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.Views;
using Cyravex.Windows;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ViewModels.Areas
{
	public class PreCalculatedGraphicViewModel : ViewModelBase, IGraphicPresenterArea, IGraphicPresenter, IDisposable
	{
		private readonly GraphicBaseViewModel _wrappedViewModel;
		private ObservableCollection<GraphicBaseViewModel> _networkComponents;
		private double _totalHeight;
		private double _totalWidth;

		/// <summary>
		/// The constructor builds the layout without refreshing the wrapped model; only
		/// RefreshPresenter asks it to refresh. The PropertyChanged subscription keeps
		/// SubImageAreas pointing at the wrapped model's collection.
		/// </summary>
		public PreCalculatedGraphicViewModel(GraphicBaseViewModel wrappedViewModel)
		{
			_wrappedViewModel = wrappedViewModel;
			_wrappedViewModel.PropertyChanged += OnWrappedViewModelPropertyChanged;

			_networkComponents = new ObservableCollection<GraphicBaseViewModel>();
			SubImageAreas = _wrappedViewModel.SubImageAreas;

			// Image rotation is on only for an ArticleViewModel whose slot orientation is
			// horizontal. Any other wrapped type leaves it false.
			if ((wrappedViewModel as ArticleViewModel)?.SlotOrientation == SlotOrientations.Horizontal)
			{
				RotateImage = true;
			}
			GraphicsInformations = new ObservableCollection<PreCalculatedGraphicsInfo>();
			RefreshAreaInternal(refreshWrapped: false);
		}

		public IEnumerable<IGraphicPresenterArea> ActionFields
		{
			get { return _wrappedViewModel.ActionFields; }
		}

		public Tuple<double, double> AreaPosition
		{
			get { return _wrappedViewModel.AreaPosition; }
		}

		public Tuple<double, double> AreaSize
		{
			get { return _wrappedViewModel.AreaSize; }
		}

		public RenderedGraphicProperties GraphicProperties
		{
			get { return _wrappedViewModel.GraphicProperties; }
		}

		public ICollection<PreCalculatedGraphicsInfo> GraphicsInformations { get; }

		public bool HasImage { get; set; }

		public bool HasNetworkComponents
		{
			get { return _networkComponents.Any(); }
		}

		public string ImageId
		{
			get { return _wrappedViewModel.ImageId; }
		}

		public bool IsEmptyGraphic
		{
			get { return _wrappedViewModel.IsEmptyGraphic; }
		}

		public IEnumerable<GraphicBaseViewModel> NetworkComponents
		{
			get { return _networkComponents; }
		}

		/// <summary>
		/// The scale we have to use to scale the <see cref="NetworkComponents"/> correctly.
		/// </summary>
		public double NetworkComponentsScaling { get; private set; }

		public bool RotateImage { get; }

		public ObservableCollection<IGraphicPresenterArea> SubImageAreas { get; private set; }

		public double TotalHeight
		{
			get { return _totalHeight; }
			set
			{
				// Only the whole-number parts are compared. A change from 10.2 to 10.8 is dropped
				// and the old value stays stored, while a change from 10.8 to 11.0 is stored and
				// announced.
				if ((int)value == (int)_totalHeight) return;
				_totalHeight = value;
				RaisePropertyChanged(() => TotalHeight);
			}
		}

		public double TotalWidth
		{
			get { return _totalWidth; }
			set
			{
				if ((int)value == (int)_totalWidth) return;
				_totalWidth = value;
				RaisePropertyChanged(() => TotalWidth);
			}
		}

		/// <summary>
		/// Aligns the network components of an given image info right to left.
		/// </summary>
		/// <param name="info">Information about a image.</param>
		private void AlignComponentsHorizontal(PreCalculatedGraphicsInfo info)
		{
			var scale = _wrappedViewModel.GraphicMetaInfo.Scale;
			var margin = new Margin(GraphicBaseViewModel.PortAndNetworkInterfaceMargin.Left * scale,
				GraphicBaseViewModel.PortAndNetworkInterfaceMargin.Top * scale, GraphicBaseViewModel.PortAndNetworkInterfaceMargin.Right * scale,
				GraphicBaseViewModel.PortAndNetworkInterfaceMargin.Bottom * scale);
			// Width stays unscaled here and is scaled in the row check, while height is scaled at
			// once. Rows start at the bottom and move up.
			var movableWidth = info.Size.Item1;
			var movableHeight = info.Size.Item2 * scale - margin.Bottom;
			var xPos = margin.Left;       // Represents the outer X positioning of every component having the same Height.
			var maxHeight = 0.0; // Max height of all components having the same outer X position. (Used for Y positioning the next component.)

			// Components are placed in reverse order, left to right in rows. Example with scale 1,
			// all margins 2, width 50 and components 20 wide: the first goes at x=2 and moves xPos
			// to 24. The second goes at 24 (24+20+2=46 fits) and moves xPos to 46. The third would
			// end at 68, so it wraps to x=2 on a new row, raised by the tallest height plus the
			// top margin.
			foreach (GraphicBaseViewModel networkComponent in info.NetworkComponents.Reverse())
			{
				var componentWith = networkComponent.GraphicWidth ?? networkComponent.AreaSize.Item1;
				var componentHeight = networkComponent.GraphicHeight ?? networkComponent.AreaSize.Item2;

				var newX = xPos;
				if (newX + componentWith + margin.Right > movableWidth * scale)
				{
					movableHeight -= maxHeight + margin.Top;
					newX = margin.Left;
					maxHeight = 0;
					xPos = newX + componentWith + margin.Right;
				}
				else
				{
					xPos += margin.Left + componentWith;
				}

				maxHeight = Math.Max(maxHeight, componentHeight);
				networkComponent.HorizontalOffset = newX;
				// The offsets are then made absolute: the info's X position is scaled first, while
				// its Y position is added as it is.
				networkComponent.VerticalOffset = movableHeight - componentHeight - margin.Bottom;
				networkComponent.HorizontalOffset += info.Position.Item1 * scale;
				networkComponent.VerticalOffset += info.Position.Item2;

				_networkComponents.Add(networkComponent);
			}
		}

		/// <summary>
		/// Aligns the network components of an given image info vertical from bottom to top.
		/// </summary>
		/// <param name="info">Information about a image.</param>
		private void AlignComponentsVertical(PreCalculatedGraphicsInfo info)
		{
			var scale = _wrappedViewModel.GraphicMetaInfo.Scale;
			var margin = new Margin(GraphicBaseViewModel.PortAndNetworkInterfaceMargin.Left * scale,
				GraphicBaseViewModel.PortAndNetworkInterfaceMargin.Top * scale, GraphicBaseViewModel.PortAndNetworkInterfaceMargin.Right * scale,
				GraphicBaseViewModel.PortAndNetworkInterfaceMargin.Bottom * scale);
			var movableHeight = info.Size.Item2 * scale;
			var xPos = margin.Left;
			var yPos = margin.Bottom;
			var maxWidth = 0.0;
			const int GenericPortMinimumHeight = 16;

			foreach (GraphicBaseViewModel networkComponent in info.NetworkComponents)
			{
				var componentWith = networkComponent.GraphicWidth ?? networkComponent.AreaSize.Item1;
				var componentHeight = networkComponent.GraphicHeight ?? networkComponent.AreaSize.Item2;
				var port = networkComponent as PortViewModel;
				var factor = GetComponentScalingFactor(port);
				// newY is the free height left above the components already stacked in the current
				// column.
				var newY = movableHeight - yPos - margin.Bottom;

				// When less than one minimum port height (16 times the port factor times the
				// scale) is left above, a new column starts to the right of the widest component
				// so far, and stacking restarts from the bottom.
				if (newY < margin.Top + GenericPortMinimumHeight * factor * scale)
				{
					xPos += maxWidth + margin.Right + margin.Left;
					yPos = margin.Bottom;
					newY = movableHeight - yPos - margin.Bottom;
					maxWidth = 0;
					yPos += componentHeight + margin.Bottom + margin.Top;
				}
				else
				{
					yPos += componentHeight + margin.Bottom + margin.Top;
				}

				maxWidth = Math.Max(maxWidth, componentWith);
				networkComponent.HorizontalOffset = xPos;
				// The component's top is placed one minimum port height above newY.
				networkComponent.VerticalOffset = newY - (GenericPortMinimumHeight * factor * scale);
				networkComponent.HorizontalOffset += info.Position.Item1 * scale;
				networkComponent.VerticalOffset += info.Position.Item2;

				_networkComponents.Add(networkComponent);
			}
		}

		/// <summary>
		/// Apply the render scaling factor to the given components.
		/// </summary>
		/// <param name="info">Render information.</param>
		private void ApplyScaleFactorToComponents(PreCalculatedGraphicsInfo info)
		{
			var scale = _wrappedViewModel.GraphicMetaInfo.Scale;
			foreach (GraphicBaseViewModel networkComponent in info.NetworkComponents)
			{
				var port = networkComponent as PortViewModel;
				// A zero-sized area gets a fixed graphic size: 16 times the scale wide and 16
				// times the port factor times the scale high. The scale is first raised to at
				// least MinimumNetworkComponentSize / 16, and the raised value carries on to later
				// components of the same info.
				if ((Math.Abs(networkComponent.AreaSize.Item1) < 0.0001) ||
				    (Math.Abs(networkComponent.AreaSize.Item2) < 0.0001))
				{
					var factor = GetComponentScalingFactor(port);
					var scalingFactor = _wrappedViewModel.GraphicMetaInfo.MinimumNetworkComponentSize / 16;
					scale = Math.Max(scale, scalingFactor);
					networkComponent.GraphicHeight = 16 * factor * scale;
					networkComponent.GraphicWidth = 16 * scale;
				}

				// This check uses AreaSize, not the graphic size just set. A zero-sized area is
				// handled above and does not enter it.
				else if ((networkComponent.AreaSize.Item1 < _wrappedViewModel.GraphicMetaInfo.MinimumNetworkComponentSize)
				    || (networkComponent.AreaSize.Item2 < _wrappedViewModel.GraphicMetaInfo.MinimumNetworkComponentSize))
				{
					var minSize = Math.Min(networkComponent.AreaSize.Item1, networkComponent.AreaSize.Item2);
					// Enlarges the graphic so that the smaller area side reaches the minimum. With
					// a minimum of 20 and an area of 10 by 40, the factor is 2 and both graphic
					// sides double. A null graphic size stays null.
					var factor = _wrappedViewModel.GraphicMetaInfo.MinimumNetworkComponentSize / minSize;
					networkComponent.GraphicHeight = networkComponent.GraphicHeight * factor;
					networkComponent.GraphicWidth = networkComponent.GraphicWidth * factor;
				}
			}
		}

		/// <summary>
		/// Arrange the network interface with redundancy from left to right (Not scaled yet).
		/// </summary>
		/// <param name="infoNetworkComponents">The network interfaces.</param>
		/// <param name="info">The corresponding image info.</param>
		private void ArrangeNetworkInterfacesWithRedundancy(IEnumerable<GraphicBaseViewModel> infoNetworkComponents, PreCalculatedGraphicsInfo info)
		{
			var areaWidth = info.Size.Item1;
			var margins = GraphicBaseViewModel.PortAndNetworkInterfaceMargin.Top +
			              GraphicBaseViewModel.PortAndNetworkInterfaceMargin.Bottom + 16;

			// Each interface is placed by Position. Position 1 is centered, 0 sits at a quarter of
			// the width, and any other value sits at three quarters. With an area width of 200,
			// these give x=50 and x=150 before info.Left - 5 is added. Vertically every interface
			// starts 20 above info.Bottom, and Position 1 is raised further by both vertical
			// margins plus 16; 10 is added at the end.
			foreach (NetworkInterfaceViewModel networkInterface in infoNetworkComponents.OfType<NetworkInterfaceViewModel>())
			{
				// This is the width used to center a Position 1 interface: 20 by default, or the
				// horizontal margins plus 16 for a "Dc24Volt" interface.
				var components = 20.0;
				if (networkInterface.NetworkType == "Dc24Volt")
				{
					components = GraphicBaseViewModel.PortAndNetworkInterfaceMargin.Left +
					             GraphicBaseViewModel.PortAndNetworkInterfaceMargin.Right + 16;
				}
				var horizontalPosition = 0.0;
				var verticalPosition = 0.0;

				if (networkInterface.Position == 1)
				{
					horizontalPosition = areaWidth / 2 - components / 2 + 5;
					verticalPosition = info.Bottom - margins - 20;
				}
				else if (networkInterface.Position == 0)
				{
					horizontalPosition = areaWidth / 4;
					verticalPosition = info.Bottom - 20;
				}
				else
				{
					horizontalPosition = areaWidth - areaWidth / 4;
					verticalPosition = info.Bottom - 20;
				}

				networkInterface.HorizontalOffset = horizontalPosition + info.Left - 5;
				networkInterface.VerticalOffset = verticalPosition + 10;

				if (networkInterface.NetworkType != "Dc24Volt")
				{
					// Interfaces other than "Dc24Volt" are scaled by the info's component scaling,
					// and a null size becomes 0.
					networkInterface.GraphicHeight = (networkInterface.GraphicHeight ?? 0) * info.NetworkComponentsScaling;
					networkInterface.GraphicWidth = (networkInterface.GraphicWidth ?? 0) * info.NetworkComponentsScaling;
				}
			}
		}

		public object ExportImage(ImageEncoders imageEncoder = ImageEncoders.Png, ImageExportFormats outputFormat = ImageExportFormats.BitmapImage,
			double resolution = 96)
		{
			try
			{
				// Refreshing first, including a refresh of the wrapped model, makes the exported
				// image reflect a fresh layout.
				RefreshPresenter();
				var exportOptions = new GraphicExportOptions
				{
					Encoder = imageEncoder,
					Format = outputFormat,
					Resolution = resolution,
					RenderMode = RenderModes.Lazy,
					Scale = _wrappedViewModel.GraphicMetaInfo.Scale
				};
				// The components are removed only while the image is rendered and put back
				// afterwards into the same collection.
				var removedNetworkComponents = _wrappedViewModel.GraphicMetaInfo.ExcludeNetworkComponents ? _networkComponents.ToList() : new List<GraphicBaseViewModel>();
				if (_wrappedViewModel.GraphicMetaInfo.ExcludeNetworkComponents)
				{
					_networkComponents.Clear();
				}
				object result;
				try
				{
					result = GraphicExportHelper.GetExportImage<PreCalculatedGraphicsControl>(this, exportOptions);
				}
				finally
				{
					if (_wrappedViewModel.GraphicMetaInfo.ExcludeNetworkComponents)
					{
						foreach (var component in removedNetworkComponents)
						{
							_networkComponents.Add(component);
						}
					}
				}
				return result;

			}
			catch (Exception exception)
			{
				// Any failure, including one in the refresh, is logged against this presenter, and
				// the caller gets null.
				_wrappedViewModel.Logger.Error(new GraphicPresenterException("Graphic export failed. For more information see at inner exception.",
					exception), this);
				return null;
			}
		}

		public void ExportImageAsync(Action<object> exportCompletedCallBack, ImageEncoders imageEncoder = ImageEncoders.Png,
			ImageExportFormats outputFormat = ImageExportFormats.BitmapImage, double resolution = 96)
		{
			try
			{
				RefreshPresenter();
				var exportOptions = new GraphicExportOptions
				{
					Encoder = imageEncoder,
					Format = outputFormat,
					Resolution = resolution,
					RenderMode = RenderModes.Lazy
				};
				// The hidden components are held in this list until the export callback puts them
				// back.
				var oldNetworkComponents = _wrappedViewModel.GraphicMetaInfo.ExcludeNetworkComponents ? _networkComponents.ToList() : new List<GraphicBaseViewModel>();
				if (_wrappedViewModel.GraphicMetaInfo.ExcludeNetworkComponents)
				{
					_networkComponents.Clear();
				}
				Action<object> callback = exportResult =>
				{
					// The callback runs on the export thread, so the bound collection is not changed
					// here; a new one is set and announced instead.
					if (_wrappedViewModel.GraphicMetaInfo.ExcludeNetworkComponents)
					{
						_networkComponents = new ObservableCollection<GraphicBaseViewModel>(oldNetworkComponents);
						RaisePropertyChanged(() => NetworkComponents);
						RaisePropertyChanged(() => HasNetworkComponents);
					}
					exportCompletedCallBack.Invoke(exportResult);
				};
				GraphicExportHelper.GetExportImageAsync<PreCalculatedGraphicsControl>(this, callback, exportOptions);
			}
			catch (Exception exception)
			{
				// A failure before the export starts is only logged, and exportCompletedCallBack
				// is then never called.
				_wrappedViewModel.Logger.Error(new GraphicPresenterException("Graphic export failed. For more information see at inner exception.",
					exception), this);
			}
		}

		private void ExtractNetworkComponents()
		{
			// The collection is rebuilt from scratch on every refresh. The align methods and the
			// redundancy branch append to it.
			_networkComponents.Clear();
			foreach (PreCalculatedGraphicsInfo info in GraphicsInformations)
			{
				// An info holding any "Dc24VoltRedundancy" interface gets the fixed redundancy
				// layout for its interfaces and skips minimum-size scaling and flow alignment. Its
				// other components are added as they stand.
				if (info.NetworkComponents.OfType<NetworkInterfaceViewModel>()
				    .Any(iface => iface.NetworkType == "Dc24VoltRedundancy"))
				{
					ArrangeNetworkInterfacesWithRedundancy(info.NetworkComponents, info);
					foreach (GraphicBaseViewModel component in info.NetworkComponents)
					{
						_networkComponents.Add(component);
					}
					continue;
				}
				ApplyScaleFactorToComponents(info);
				// CompactNetworkComponents selects column stacking from the bottom instead of row
				// flow from the left.
				if (_wrappedViewModel.GraphicMetaInfo.CompactNetworkComponents)
				{
					AlignComponentsVertical(info);
				}
				else
				{
					AlignComponentsHorizontal(info);
				}
			}
			RaisePropertyChanged(() => HasNetworkComponents);
		}

		private double GetComponentScalingFactor(PortViewModel port)
		{
			if (port == null)
			{
				return 1;
			}
			// Gives the port's desired size relative to 53. A "PlugType_IE_LC_Port" gives 100/53 ≈
			// 1.89, while RJ45 and unknown types give 1.
			return GetDesiredNetworkComponentSize(port) / 53;
		}

		private double GetDesiredNetworkComponentSize(PortViewModel port)
		{
			if (port == null)
			{
				return 16;
			}
			switch (port.PortType)
			{
				case "PlugType_IE_LC_Port":
					return 100;
				case "PlugType_IE_RJ45":
				case "PlugType_IE_RJ45PRO":
					return 53;
				case "PlugType_PB_RS485":
					return 130;
				case "PlugType_PB_M12":
				case "PlugType_IE_M12FCPRO":
					return 50;
				case "PlugType_IE_SC_RJ_POF":
				case "PlugType_IE_SC_RJ_POF_PRO":
					return 100;
				case "PlugType_PB_BFOC":
				case "PlugType_PB_BFOC_PL":
					return 90;
				default:
					return 53;
			}
		}

		public IIdentifiable<string> GetIdentifiable()
		{
			return _wrappedViewModel.GetIdentifiable();
		}

		public IEnumerable<IGraphicPresenterArea> GetNetworkComponents()
		{
			return _networkComponents;
		}

		private void OnWrappedViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only changes to SubImageAreas are mirrored from the wrapped model.
			if (e.PropertyName == nameof(GraphicBaseViewModel.SubImageAreas))
			{
				SubImageAreas = _wrappedViewModel.SubImageAreas;
			}
		}

		private void RefreshAreaInternal(bool refreshWrapped)
		{
			if (refreshWrapped)
			{
				_wrappedViewModel.RefreshPresenter();
			}
			GraphicsInformations.Clear();
			foreach (var info in PreCalculationHelper.WrapViewModel(_wrappedViewModel, 0, 0))
			{
				// Infos without a graphic source are left out, and so are infos with both sides
				// near zero. An info with only one zero side is kept.
				if (info.GraphicSource == null) continue;
				if ((Math.Abs(info.Size.Item1) < 0.001) && (Math.Abs(info.Size.Item2) < 0.001)) continue;
				GraphicsInformations.Add(info);
				// The last info with a positive component scaling sets NetworkComponentsScaling;
				// if none has one, the earlier value is kept.
				if (info.NetworkComponentsScaling > 0)
				{
					NetworkComponentsScaling = info.NetworkComponentsScaling;
				}
			}
			if (GraphicsInformations.Any())
			{
				// The totals are in unscaled units. Width is the rightmost edge. Height is the
				// lowest bottom, using the info's width as its height when the info is rotated,
				// and it is at least 100.
				TotalWidth = GraphicsInformations.Max(inf => inf.Right);
				TotalHeight = GraphicsInformations.Max(inf => inf.Position.Item2 + (inf.Rotate ? inf.Size.Item1 : inf.Size.Item2));
				TotalHeight = Math.Max(100, TotalHeight);
			}
			// Scaling goes through the setters, so if the scaled value has the same whole part as
			// the stored one, the stored value does not change.
			TotalWidth *= _wrappedViewModel.GraphicMetaInfo.Scale;
			TotalHeight *= _wrappedViewModel.GraphicMetaInfo.Scale;
			// The network components are placed before the wrapped model's graphic size is scaled.
			ExtractNetworkComponents();
			UpdateGraphicsDimensions();
		}

		public void RefreshPresenter()
		{
			RefreshAreaInternal(refreshWrapped: true);
		}

		private void UpdateGraphicsDimensions()
		{
			// Both sides of the wrapped model are multiplied by the same Scale on every refresh,
			// and a null size stays null.
			var scale = _wrappedViewModel.GraphicMetaInfo.Scale;
			var componentScale = _wrappedViewModel.GraphicMetaInfo.Scale;
			_wrappedViewModel.GraphicWidth = _wrappedViewModel.GraphicWidth * scale;
			_wrappedViewModel.GraphicHeight = _wrappedViewModel.GraphicHeight * componentScale;
		}
	}
}
