/*
 * Builds a text identifier for a simple graphic by joining its image type, source, scaled size and
 * composite id into one underscore-separated string.
 */
using System;
using System.Text;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.Services;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ViewModels.Areas;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image
{
	public static class GraphicIdCalculator
	{
		public static string GetSimpleImageId(
			string imageSource,
			IGraphicService graphicService,
			ImageTypes imageType = ImageTypes.Color)
		{
			var identifierComposite = new IdentifierComposite(imageSource);

			var properties = graphicService.GetGraphicProperties(imageSource, imageType);

			double? width = null;
			double? height = null;
			var fullPath = graphicService.GetGraphicFullPath(properties);
			if (!string.IsNullOrEmpty(fullPath))
			{
				var dimension = GraphicsDimensionsCache.GetImageDimension(fullPath);
				// The size is the cached image dimension times the scale factor; for example,
				// 200x100 at factor 1.5 gives width 300 and height 150.
				width = dimension.Item1*properties.ScaleFactor;
				height = dimension.Item2*properties.ScaleFactor;
			}

			var str = new StringBuilder();
			str.Append(string.Format("{0}_", Enum.GetName(typeof (ImageTypes), imageType)));
			str.Append(string.Format("{0}_", imageSource));
			// Height comes before width; with no full path both stay null and format as empty,
			// giving "Size:x_".
			str.Append(string.Format("Size:{0}x{1}_", height, width));
			str.Append(string.Format("SimpleGraphic_{0}", identifierComposite.Id));

			return str.ToString();
		}
	}
}
