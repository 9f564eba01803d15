/*
 * Drives a single graphic and uses ImageType to choose how its picture is produced. The choices
 * are a XAML drawing with customize properties and a derived scale factor, an Mdc composite, or a
 * normal image presenter. In an Mdc composite, each kept sub-identifier becomes a nested
 * SimpleGraphicViewModel that shares the same metadata. Generation runs in the constructor and
 * again in RefreshPresenter, after the base presenter is reset. Exports render a SimpleGraphicView
 * of this instance through GraphicExportHelper and log failures instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.Views;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Logging;
using Cyravex.Windows;
using Cyravex.Windows.Controls.Xaml;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ViewModels.Areas
{
	internal class SimpleGraphicViewModel : GraphicBaseViewModel
	{
		/// <summary>
		/// Base XAML scale; a BaseXamlScaleFactor property multiplies it, so a value of 2 gives 0.5
		/// × 2 = 1.0.
		/// </summary>
		public const double DefaultXamlScaleFactor = 0.5;
		private IdentifierComposite _identifier;
		private XElement _xamlContent;
		private IEnumerable<XamlRendererCustomizeProperty> _xamlProperties;

		public SimpleGraphicViewModel(IdentifierComposite identifierComposite, GraphicMetaInfos graphicMetaInfos) : base(graphicMetaInfos)
		{
			// Set before generation, because GenerateGraphicPresenter returns without doing
			// anything when the identifier is null.
			_identifier = identifierComposite;

			//Generate images from service
			GenerateGraphicPresenter();
		}

		internal string IdentifierId
		{
			get { return _identifier?.Id; }
		}

		public bool IsNoneStretch
		{
			// False without metadata; metadata built by GraphicPresenterService sets StretchNone
			// only for dimension drawings.
			get { return GraphicMetaInfo != null && GraphicMetaInfo.StretchNone; }
		}

		/// <summary>
		/// Mdc graphics has no Visio stencils. But there could
		/// be an xaml instead of a bitmap. This xaml is a child
		/// of mdc root element.
		/// </summary>
		public XElement XamlContent
		{
			get { return _xamlContent; }
			set
			{
				_xamlContent = value;
				RaisePropertyChanged(() => XamlContent);
			}
		}

		public IEnumerable<XamlRendererCustomizeProperty> XamlProperties
		{
			get { return _xamlProperties; }
			set
			{
				_xamlProperties = value;
				RaisePropertyChanged(() => XamlProperties);
			}
		}

		/// <summary>
		/// Shows the main identifier as a normal Mdc image and drops the sub-identifiers that
		/// CalculateRemovableSubIds returns. Each remaining sub-identifier is wrapped in a nested
		/// view model whose constructor generates its own presenter. A null identifier changes
		/// nothing.
		/// </summary>
		internal void DefineMdcCompositeImagePresenter(IdentifierComposite identifier)
		{
			if (identifier == null)
			{
				return;
			}

			//Handle main image as normal graphic
			DefineNormalImagePresenter(identifier.Id, FallbackImageTypes.Unknown, ImageTypes.Mdc, ImageTypes.Undefined);

			//Calculate mdc sub ids -> all removable ids, sub ids are main + children (N:m relation)
			var removableIdentifiers = CalculateRemovableSubIds(identifier);
			//Collect normal graphics
			var subGraphicViewModels = identifier.SubIds.Except(removableIdentifiers).Select
				(subIds => new SimpleGraphicViewModel(subIds, GraphicMetaInfo)).ToList();
			//Calculate the areas of all sub images
			CalculateGraphicAreas(identifier, subGraphicViewModels);

			//Reset sub images and redefine new one
			SubImageAreas = new ObservableCollection<IGraphicPresenterArea>(subGraphicViewModels);
		}

		private void DefineXamlImagePresenter(string identifier)
		{
			if (string.IsNullOrEmpty(identifier))
			{
				return;
			}

			// The BaseXaml entry of the article image properties names the file to load; if it is
			// missing or empty, content, properties and scale factor stay unchanged.
			var xamlFile = ProductService.GetArticleImageProperties(identifier, null, null).GetKeyValue("BaseXaml");
			if (string.IsNullOrEmpty(xamlFile))
			{
				return;
			}

			// Load errors are not caught here and reach the constructor or RefreshPresenter.
			XamlContent = XElement.Load(xamlFile);
			XamlProperties =
				ProductService.GetArticleImageCustomizeProperties(identifier).Select(
					propertyTuple => new XamlRendererCustomizeProperty(propertyTuple.Item1, propertyTuple.Item2, propertyTuple.Item3)).ToList();

			var scaleFactor = XamlProperties.FirstOrDefault(item => item.PropertyName == "BaseXamlScaleFactor");
			if (scaleFactor == null)
			{
				GraphicScaleFactor = DefaultXamlScaleFactor;
				return;
			}

			// Parsed with the invariant culture, so "1.5" yields 0.5 × 1.5 = 0.75 in any locale.
			GraphicScaleFactor = DefaultXamlScaleFactor * Convert.ToDouble(scaleFactor.PropertyValue, CultureInfo.InvariantCulture);
		}

		#region GraphicBaseViewModel

		/// <summary>
		/// After disposal GetIdentifierId returns null, since IdentifierId reads the cleared
		/// identifier null-safely.
		/// </summary>
		public override void Dispose()
		{
			// release base used resources first
			base.Dispose();

			// remove reference to identifiers
			_identifier = null;
		}

		public override string ImageId
		{
			get
			{
				// Base id plus SimpleGraphic_ and the Id, e.g. base "A" with Id "7" gives
				// "ASimpleGraphic_7".
				return GetBaseImageId() + string.Format("SimpleGraphic_{0}", _identifier.Id);
			}
		}

		public override IIdentifiable<string> GetIdentifiable()
		{
			return null;
		}

		public override object ExportImage(ImageEncoders imageEncoder = ImageEncoders.Png, ImageExportFormats outputFormat = ImageExportFormats.Base64, double resolution = 96)
		{
			// Lazy rendering is fixed; any exception is logged wrapped in
			// GraphicPresenterException and the method returns null instead of throwing.
			try
			{
				var options = new GraphicExportOptions();
				options.Encoder = imageEncoder;
				options.Format = outputFormat;
				options.Resolution = resolution;
				options.RenderMode = RenderModes.Lazy;
				return GraphicExportHelper.GetExportImage<SimpleGraphicView>(this, options);
			}
			catch (Exception ex)
			{
				{
					Logger.Error(new GraphicPresenterException("Graphic export failed. For more information see at inner exception.", ex), this);
					return null;
				}
			}
		}

		public override void ExportImageAsync(Action<object> exportCompletedCallBack, ImageEncoders imageEncoder = ImageEncoders.Png, ImageExportFormats outputFormat = ImageExportFormats.Base64,
			double resolution = 96)
		{
			// Only exceptions raised while starting the export are logged here; this method itself
			// never invokes the callback.
			try
			{
				var options = new GraphicExportOptions();
				options.Encoder = imageEncoder;
				options.Format = outputFormat;
				options.Resolution = resolution;
				options.RenderMode = RenderModes.Lazy;
				GraphicExportHelper.GetExportImageAsync<SimpleGraphicView>(this, exportCompletedCallBack, options);
			}
			catch (Exception ex)
			{
				{
					Logger.Error(new GraphicPresenterException("Graphic export failed. For more information see at inner exception.", ex), this);
				}
			}
		}

		#endregion

		/// <summary>
		/// Determines how to generate images from input.
		/// </summary>
		private void GenerateGraphicPresenter()
		{
			if (_identifier == null)
			{
				return;
			}

			//What kind of image details should be loaded and how is the images provider
			switch (ImageType)
			{
				case ImageTypes.Xaml:
					if (!string.IsNullOrEmpty(_identifier.Id))
					{
						DefineXamlImagePresenter(_identifier.Id);
					}
					break;
				case ImageTypes.Mdc:
					DefineMdcCompositeImagePresenter(_identifier);
					break;
				case ImageTypes.SYSTEM_ARRANGEMENT:
					if (!string.IsNullOrEmpty(_identifier.Id))
					{
						DefineNormalImagePresenter(_identifier.Id, FallbackImageTypes.Unknown, ImageType, ImageTypes.Undefined);
					}
					break;
				case ImageTypes.DXF:
					if (!string.IsNullOrEmpty(_identifier.Id))
					{
						DefineNormalImagePresenter(_identifier.Id, FallbackImageTypes.Unknown, ImageType, ImageTypes.DXF);
					}
					break;
				default:
					if (!string.IsNullOrEmpty(_identifier.Id))
					{
						DefineNormalImagePresenter(_identifier.Id, FallbackImageTypes.Unknown, ImageType, ImageTypes.Mdc);
					}
					break;
			}
		}

		public override string GetIdentifierId()
		{
			return IdentifierId;
		}

		public override void RefreshPresenter()
		{
			// Reset first so generation starts from a cleared base presenter.
			ResetPresenter();
			GenerateGraphicPresenter();
		}
	}
}
