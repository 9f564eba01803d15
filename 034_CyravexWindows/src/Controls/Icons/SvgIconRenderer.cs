/*
 * Turns a parsed SVG XML tree into WPF shapes, one element at a time. Each renderer keeps its own
 * dictionaries of gradient brushes and CSS class rules, which later shapes look up. A caller
 * creates one renderer per drawing and builds the root Canvas with AsCanvas, then passes each
 * child element in document order. LoadStyles and LoadLinearGradient must run before the shapes
 * that use their classes or gradient ids, because fills and styles are resolved from whatever the
 * dictionaries hold at the moment a shape is built. Shapes with no resolved fill are painted
 * black.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Linq;
using Cyravex.Collections.Generic;

namespace Cyravex.Windows.Controls.Icons
{
	/// <summary>
	/// A Logic class for rendering of any defined svg file in a given xml element
	/// </summary>
	internal class SvgIconRenderer
	{
		#region Fields

		/// <summary>
		/// Holds the global available brushes
		/// </summary>
		private readonly Dictionary<String, Brush> _globalBrushes = new Dictionary<String, Brush>();

		/// <summary>
		/// Holds the global available styles
		/// </summary>
		private readonly Dictionary<String, String> _globalStyles = new Dictionary<String, String>();

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets a value indicating whether this instance uses the invert colors option
		/// </summary>
		public Boolean UseInvertColors { get; set; }

		#endregion

		#region Methods

		/// <summary>
		/// Returns a new circle object for the given svg circle xml element
		/// </summary>
		public Ellipse AsCircle(XElement svgPart)
		{
			if (svgPart == null)
				throw new ArgumentNullException($"{nameof(svgPart)}");

			var styles = GetStyles(svgPart);

			var fill = SvgPropertiesConverter.ToFill(svgPart, styles, _globalBrushes, UseInvertColors);
			var xAttr = svgPart.Attribute("cx")?.Value;
			var yAttr = svgPart.Attribute("cy")?.Value;
			var rAttr = svgPart.Attribute("r")?.Value;
			var x = SvgPropertiesConverter.ToDouble(xAttr);
			var y = SvgPropertiesConverter.ToDouble(yAttr);
			var r = SvgPropertiesConverter.ToDouble(rAttr);
			var opacity = SvgPropertiesConverter.ToDouble(svgPart, "opacity", styles, 1);

			// SVG gives a centre and radius, but WPF places an ellipse by its top-left corner. The
			// ellipse is sized 2r square and shifted by the margin. For example, cx=10, cy=10, r=4
			// gives an 8x8 ellipse with margin left 6 and top 6.
			var circle = new Ellipse
			{
				Fill = fill ?? Brushes.Black,
				Height = r * 2,
				Width = r * 2,
				Opacity = opacity
			};
			var margin = new Thickness { Left = x - r, Top = y - r };
			circle.Margin = margin;

			return circle;
		}

		/// <summary>
		/// Returns a new canvas object for the given svg xml element
		/// </summary>
		/// <param name="svgPart">The SVG part.</param>
		/// <returns>Canvas.</returns>
		/// <exception cref="ArgumentNullException"></exception>
		public Canvas AsCanvas(XElement svgPart)
		{
			if (svgPart == null)
				throw new ArgumentNullException($"{nameof(svgPart)}");

			var xAttr = svgPart.Attribute("width")?.Value;
			var yAttr = svgPart.Attribute("height")?.Value;

			// Double.NaN is WPF's automatic-size value, so it is the fallback passed to the
			// converter when width or height is missing.
			return new Canvas
			{
				Height = SvgPropertiesConverter.ToDouble(yAttr, Double.NaN),
				Width = SvgPropertiesConverter.ToDouble(xAttr, Double.NaN)
			};
		}

		/// <summary>
		/// Returns a new framework object for the given svg xml element
		/// </summary>
		public FrameworkElement AsImage(XElement svgPart)
		{
			if (svgPart == null)
				throw new ArgumentNullException($"{nameof(svgPart)}");

			FrameworkElement element;
			// The href is matched by local name only, so the attribute is found whether or not it
			// carries the xlink namespace.
			var hrefAttr = svgPart.Attributes().FirstOrDefault(item => item.Name.LocalName == "href");

			// An image element with no href throws. An empty href makes DrawBase64Image return
			// null, and SvgIcon skips null children instead of adding them.
			if (hrefAttr != null)
				element = DrawBase64Image(hrefAttr.Value, svgPart);
			else
				throw new SvgIconException("muss noch spezifiert werden");

			return element;
		}

		/// <summary>
		/// Returns a new path object for the given svg xml element
		/// </summary>
		public System.Windows.Shapes.Path AsPath(XElement svgPart)
		{
			if (svgPart == null)
				throw new ArgumentNullException($"{nameof(svgPart)}");

			var pathData = svgPart.Attribute("d")?.Value;

			// A path with a missing or empty d attribute yields null, which the caller skips, so
			// such paths draw nothing.
			if (String.IsNullOrEmpty(pathData))
				return null;

			var styles = GetStyles(svgPart);

			var fill = SvgPropertiesConverter.ToFill(svgPart, styles, _globalBrushes, UseInvertColors);

			var strokeAttr = svgPart.Attribute("stroke")?.Value;
			// The stroke is read only from the attribute and not from the merged styles, unlike
			// fill and opacity. When no brush results, the stroke is transparent, so no outline is
			// drawn.
			var stroke = SvgPropertiesConverter.ToBrush(strokeAttr, UseInvertColors) ?? Brushes.Transparent;
			var strokeMiterLimitAttr = svgPart.Attribute("stroke-miterlimit")?.Value;
			var strokeMiterLimit = SvgPropertiesConverter.ToDouble(strokeMiterLimitAttr);
			var strokeLineJoinAttr = svgPart.Attribute("stroke-linejoin")?.Value;
			var strokeLineJoin = SvgPropertiesConverter.ToPenLineJoin(strokeLineJoinAttr);
			var strokeLineCapAttr = svgPart.Attribute("stroke-linecap")?.Value;
			var strokeLineCap = SvgPropertiesConverter.ToPenLineCap(strokeLineCapAttr);
			var opacity = SvgPropertiesConverter.ToDouble(svgPart, "opacity", styles, 1);

			// The single stroke-linecap value is used for both the start and end caps.
			return new System.Windows.Shapes.Path
			{
				Data = SvgPropertiesConverter.ToGeometry(pathData),
				Fill = fill ?? Brushes.Black,
				Stroke = stroke,
				StrokeMiterLimit = strokeMiterLimit,
				StrokeLineJoin = strokeLineJoin,
				StrokeStartLineCap = strokeLineCap,
				StrokeEndLineCap = strokeLineCap,
				Opacity = opacity
			};
		}

		/// <summary>
		/// Returns a new polygon object for the given svg xml element
		/// </summary>
		public Polygon AsPolygon(XElement svgPart)
		{
			if (svgPart == null)
				throw new ArgumentNullException($"{nameof(svgPart)}");

			var styles = GetStyles(svgPart);

			var fill = SvgPropertiesConverter.ToFill(svgPart, styles, _globalBrushes, UseInvertColors);

			// Unlike the path, the polygon also takes its point list and fill rule from
			// attributes. The stroke settings below are read exactly as in AsPath.
			var pointsAttr = svgPart.Attribute("points")?.Value;
			var points = SvgPropertiesConverter.ToPoints(pointsAttr);
			var fillRuleAttr = svgPart.Attribute("fill-rule")?.Value;
			var fillRule = SvgPropertiesConverter.ToFillRule(fillRuleAttr);

			var strokeAttr = svgPart.Attribute("stroke")?.Value;
			var stroke = SvgPropertiesConverter.ToBrush(strokeAttr, UseInvertColors) ?? Brushes.Transparent;
			var strokeMiterLimitAttr = svgPart.Attribute("stroke-miterlimit")?.Value;
			var strokeMiterLimit = SvgPropertiesConverter.ToDouble(strokeMiterLimitAttr);
			var strokeLineJoinAttr = svgPart.Attribute("stroke-linejoin")?.Value;
			var strokeLineJoin = SvgPropertiesConverter.ToPenLineJoin(strokeLineJoinAttr);
			var strokeLineCapAttr = svgPart.Attribute("stroke-linecap")?.Value;
			var strokeLineCap = SvgPropertiesConverter.ToPenLineCap(strokeLineCapAttr);
			var opacity = SvgPropertiesConverter.ToDouble(svgPart, "opacity", styles, 1);

			return new Polygon
			{
				Fill = fill ?? Brushes.Black,
				FillRule = fillRule,
				Points = points,
				Stroke = stroke,
				StrokeMiterLimit = strokeMiterLimit,
				StrokeLineJoin = strokeLineJoin,
				StrokeStartLineCap = strokeLineCap,
				StrokeEndLineCap = strokeLineCap,
				Opacity = opacity
			};
		}

		/// <summary>
		/// Returns a new rect object for the given svg xml element
		/// </summary>
		public Rectangle AsRect(XElement svgPart)
		{
			if (svgPart == null)
				throw new ArgumentNullException($"{nameof(svgPart)}");

			var styles = GetStyles(svgPart);

			var fill = SvgPropertiesConverter.ToFill(svgPart, styles, _globalBrushes, UseInvertColors);
			// These values use the overload that also receives the merged class and inline styles,
			// not just the element.
			var width = SvgPropertiesConverter.ToDouble(svgPart, "width", styles);
			var height =SvgPropertiesConverter.ToDouble(svgPart, "height", styles);
			var x = SvgPropertiesConverter.ToDouble(svgPart, "x", styles);
			var y = SvgPropertiesConverter.ToDouble(svgPart, "y", styles);
			var opacity = SvgPropertiesConverter.ToDouble(svgPart, "opacity", styles, 1);

			var rect = new Rectangle
			{
				Fill = fill ?? Brushes.Black,
				Height = height,
				Width = width,
				Opacity = opacity
			};
			// x and y become the left and top margin. Because SvgIcon aligns every child to the
			// top-left, this places the rectangle at (x, y) from the canvas origin.
			var margin = new Thickness { Left = x, Top = y };
			rect.Margin = margin;

			return rect;
		}

		/// <summary>
		/// Returns the framework element for the base64 image source.
		/// </summary>
		/// <param name="xlinkHhref">The xlink:href.</param>
		/// <param name="svgPart">The SVG part.</param>
		/// <returns>Returns the framework element for the base64 image source.</returns>
		/// <exception cref="ArgumentNullException">svgPart</exception>
		private static Controls.Image.Base64Image DrawBase64Image(String xlinkHhref, XElement svgPart)
		{
			if (svgPart == null)
				throw new ArgumentNullException($"{nameof(svgPart)}");

			if (String.IsNullOrEmpty(xlinkHhref))
				return null;

			var xAttr = svgPart.Attribute("width")?.Value;
			var yAttr = svgPart.Attribute("height")?.Value;

			var width = SvgPropertiesConverter.ToDouble(xAttr);
			var height = SvgPropertiesConverter.ToDouble(yAttr);

			// The data URI prefix, for example "data:image/png;base64,", is removed so that only
			// the base64 payload reaches Base64Image.
			xlinkHhref = Regex.Replace(xlinkHhref, @"data:image/(\w+?);base64,", String.Empty);

			var image = new Controls.Image.Base64Image
			{
				ShouldCompress = false,
				Base64Source = xlinkHhref,
				Height = height,
				Width = width
			};

			return image;
		}

		/// <summary>
		/// Gets the styles.
		/// </summary>
		private Dictionary<String, String> GetStyles(XElement svgPart)
		{
			if (svgPart == null)
				throw new ArgumentNullException($"{nameof(svgPart)}");

			// Class rules are added first and inline style rules are written after them, so an
			// inline value replaces a class value for the same property. For example, class st0
			// holding "fill:#fff" together with style "fill:red" yields fill red.
			var collection = new Dictionary<String, String>();
			var globalStyleClasses = svgPart.Attribute("class")?.Value;

			// The whole class attribute is used as one key. class="a b" therefore matches only a
			// rule stored under "a b", not the rules for "a" and "b".
			if (!String.IsNullOrEmpty(globalStyleClasses) && _globalStyles.ContainsKey(globalStyleClasses))
				collection.AddRange(SvgPropertiesConverter.GetStyles(_globalStyles.GetKeyValue(globalStyleClasses)));

			var styleAttribute = svgPart.Attribute("style")?.Value;
			var rules = SvgPropertiesConverter.GetStyles(styleAttribute);

			foreach (var rule in rules)
				collection.SetKeyValue(rule.Key, rule.Value);

			return collection;
		}

		/// <summary>
		/// Loads the linear gradients for the given svg element.
		/// </summary>
		/// <param name="svgPart">The SVG part.</param>
		/// <exception cref="ArgumentNullException"></exception>
		public void LoadLinearGradient(XElement svgPart)
		{
			if (svgPart == null)
				throw new ArgumentNullException($"{nameof(svgPart)}");

			// The id is required because shapes reach the gradient by that key through
			// _globalBrushes when their fill is resolved.
			var id = svgPart.Attribute("id")?.Value;
			if (String.IsNullOrEmpty(id))
				throw new SvgIconException($"LinearGradient needs attributes '{nameof(id)}'");

			var x1 = SvgPropertiesConverter.ToDouble(svgPart.Attribute("x1")?.Value);
			var y1 = SvgPropertiesConverter.ToDouble(svgPart.Attribute("y1")?.Value);
			var x2 = SvgPropertiesConverter.ToDouble(svgPart.Attribute("x2")?.Value);
			var y2 = SvgPropertiesConverter.ToDouble(svgPart.Attribute("y2")?.Value);

			// The coordinates are used as given. With the brush's default RelativeToBoundingBox
			// mapping they are fractions of the shape's bounds, so x1=0, x2=1 spans the full
			// width.
			var brush = new LinearGradientBrush
				{
					StartPoint = new Point(x1, y1),
					EndPoint = new Point(x2, y2)
				};

			foreach (var child in svgPart.Elements())
			{
				// Only stop children add gradient stops. Any other child element is ignored.
				if (child.Name.LocalName != "stop")
					continue;

				var styles = GetStyles(child);

				var offsetAttr = child.Attribute("offset")?.Value;
				var offset = SvgPropertiesConverter.ToDouble(offsetAttr);
				var color = SvgPropertiesConverter.ToColor(child, "stop-color", styles);

				// Each stop colour is inverted here so gradients follow the same invert flag that
				// ToFill applies to solid fills.
				if (UseInvertColors)
					color = SvgPropertiesConverter.Invert(color);

				var gradientStop = new GradientStop
				{
					Color = color,
					Offset = offset
				};
				brush.GradientStops.Add(gradientStop);
			}

			// Dictionary.Add throws if the same id is loaded twice by one renderer. SvgIcon
			// creates a new renderer for each drawing, so the dictionary starts empty every time.
			_globalBrushes.Add(id, brush);
		}

		/// <summary>
		/// Loads the associated styles for the given global styles xml element.
		/// </summary>
		public void LoadStyles(XElement svgPart)
		{
			if (svgPart == null)
				throw new ArgumentNullException($"{nameof(svgPart)}");

			var attribute = svgPart.Attribute("type")?.Value;
			// Only text/css style blocks are accepted. Any other type, or a missing type
			// attribute, throws.
			if (attribute != "text/css")
				throw new SvgIconException($"Unknown type of styles (Value: {attribute})");

			var styles = new Dictionary<String, String>();

			using (var streamReader = new StringReader(svgPart.Value))
			{
				string line;
				while ((line = streamReader.ReadLine()) != null)
				{
					if (String.IsNullOrEmpty(line))
						continue;

					// A line becomes a rule only if it holds exactly one ".name{" and one "{...}".
					// For example, ".st0{fill:#FFFFFF;}" stores "st0" mapped to "fill:#FFFFFF;".
					// Rules split across lines, or two rules on one line, are skipped.
					var styleNames = Regex.Matches(line, @"\.(.*?)\{");
					if (styleNames.Count == 1)
					{
						var styleValues = Regex.Matches(line, @"\{(.*?)\}");
						if (styleValues.Count == 1)
							styles.Add(styleNames[0].Groups[1].Value, styleValues[0].Groups[1].Value);
					}
				}
			}

			// The parsed rules are merged into _globalStyles, which GetStyles reads for every
			// element built after this one.
			_globalStyles.AddRange(styles, true);
		}

		#endregion
	}
}
