using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using System.Xml.Linq;
using Cyravex.Collections.Generic;
using Cyravex.Text;


namespace Cyravex.Windows.Controls.Icons
{
    internal static class SvgPropertiesConverter
    {
        /// <summary>
        /// Splits a style such as "fill:red;stroke:blue" on semicolons, then each entry on the
        /// colon, giving { fill: red, stroke: blue }; entries that are empty are dropped before
        /// splitting. A failure during splitting or indexing is rethrown as SvgIconException, and
        /// so is a repeated name, which makes ToDictionary throw.
        /// </summary>
        public static IDictionary<string, string> GetStyles(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return new Dictionary<string, string>();
            }
            try
            {
                // A single pair such as "fill:red" has no semicolon and becomes a one-entry
                // dictionary.
                if (!value.Contains(";"))
                {
                    var items = value.SplitOnSeperator(":");
                    return new Dictionary<string, string>
                    {
                        { items[0], items[1] }
                    };
                }
                return value.SplitOnSeperator(";")
                    .Where(item => !String.IsNullOrEmpty(item))
                    .Select(item => item.SplitOnSeperator(":"))
                    .ToDictionary(items => items[0], items => items[1]);
            }
            catch (Exception e)
            {
                throw new SvgIconException(String.Format("Invalid to cast {0} to {1} (Value:{2})", "value", "IDictionary", value), e);
            }
        }
        /// <summary>
        /// Works in scRGB floating-point channels, taking each colour channel from 1 and keeping
        /// alpha unchanged, so ScR 0.2 becomes 0.8.
        /// </summary>
        public static Color Invert(Color color)
        {
            return new Color
            {
                ScR = 1f - color.ScR, 
                ScG = 1f - color.ScG, 
                ScB = 1f - color.ScB, 
                ScA = color.ScA
            };
        }
        /// <summary>
        /// Empty input gives null and "none" gives the shared Transparent brush. Any other text
        /// goes through BrushConverter, which accepts named colours and hex forms such as
        /// "#FF0000". A result that is not a SolidColorBrush also ends up wrapped in
        /// SvgIconException, because that throw sits inside the try.
        /// </summary>
        public static Brush ToBrush(string value, bool invertColor)
        {
            try
            {
                if (String.IsNullOrEmpty(value))
                {
                    return null;
                }
                if ("none" == value)
                {
                    return Brushes.Transparent;
                }
                var brush = new BrushConverter().ConvertFrom(value) as SolidColorBrush;
                if (brush == null)
                {
                    throw new Exception("no valid value for SolidColorBrush");
                }
                // Inversion builds a new brush from the inverted colour instead of changing the
                // converted one, and the returned brush is frozen.
                var ret = !invertColor ? brush : new SolidColorBrush(Invert(brush.Color));
                ret.Freeze(); 
                return ret;
            }
            catch (Exception e)
            {
                throw new SvgIconException(String.Format("Could not convert value '{0}' to {1}. Look at inner exception.", value, "Brush"), e);
            }
        }
        /// <summary>
        /// Takes the style value for the attribute, and a matching XML attribute overrides it. A
        /// null element yields Transparent.
        /// </summary>
        public static Color ToColor(XElement svgPart, string attribute, Dictionary<string, string> styles)
        {
            if (svgPart == null)
            {
                return Colors.Transparent;
            }
            var color = ToColor(styles.GetKeyValue(attribute));
            var value = svgPart.Attribute(attribute);
            if (value != null)
            {
                color = ToColor(value.Value);
            }
            return color;
        }
        /// <summary>
        /// Reads the colour of the non-inverted brush. Empty input makes ToBrush return null, which
        /// turns into Transparent here.
        /// </summary>
        private static Color ToColor(string value)
        {
            var brush = ToBrush(value, false) as SolidColorBrush;
            if (brush != null)
            {
                brush.Freeze();
            }
            if (brush == null)
            {
                return Colors.Transparent;
            }
            return brush.Color;
        }
        /// <summary>
        /// Removes "px" and parses with the invariant culture, so "12.5px" gives 12.5 whatever the
        /// machine's locale. Any other unit suffix, such as "pt", fails to parse and is wrapped in
        /// SvgIconException.
        /// </summary>
        public static double ToDouble(string value, double fallback = 0)
        {
            try
            {
                if (String.IsNullOrEmpty(value))
                {
                    return fallback;
                }
                value = value.Replace("px", String.Empty);
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                throw new SvgIconException(String.Format("Could not convert value '{0}' to {1}. Look at inner exception.", value, "Double"), e);
            }
        }
        /// <summary>
        /// The style value comes first and the element's own attribute overrides it, each falling
        /// back for empty text. A null element yields 0.
        /// </summary>
        internal static double ToDouble(XElement svgPart, string attribute, Dictionary<string, string> styles, double fallback = 0)
        {
            if (svgPart == null)
            {
                return 0;
            }
            var value = ToDouble(styles.GetKeyValue(attribute), fallback);
            var att = svgPart.Attribute(attribute);
            if (att != null)
            {
                value = ToDouble(att.Value, fallback);
            }
            return value;
        }
        /// <summary>
        /// A style fill of the form url(#id) is looked up by id in globalBrushes without inversion.
        /// Any other style fill is parsed as a colour, and a fill attribute on the element replaces
        /// either result. A null element yields Transparent, while an element with no fill anywhere
        /// yields null.
        /// </summary>
        public static Brush ToFill(XElement svgPart, IDictionary<string, string> styles,
            Dictionary<string, Brush> globalBrushes, bool invertColor)
        {
            if (svgPart == null)
            {
                return Brushes.Transparent;
            }
            Brush brush = null;
            var value = styles.GetKeyValue("fill");
            if (!String.IsNullOrEmpty(value))
            {
                // For "url(#grad1)" the lazy group captures "grad1". Only a single match counts as
                // a reference.
                var urlMatches = Regex.Matches(value, "url\\(#(.*?)\\)");
                if (urlMatches.Count == 1)
                {
                    var id = urlMatches[0].Groups[1].Value;
                    brush = globalBrushes.GetKeyValue(id);
                } 
                else
                {
                    brush = ToBrush(value, invertColor);
                }
            }
            var valueAtt = svgPart.Attribute("fill");
            if (valueAtt != null)
            {
                brush = ToBrush(valueAtt.Value, invertColor);
            }
            if (brush != null)
            {
                // Freeze acts on the instance itself, so a brush taken from globalBrushes is
                // frozen for every user of that dictionary.
                brush.Freeze();
            }
            return brush;
        }
        /// <summary>
        /// Empty input and "evenodd" both give EvenOdd. Every other value, "nonzero" included, is
        /// wrapped in SvgIconException.
        /// </summary>
        public static FillRule ToFillRule(string value)
        {
            try
            {
                if (String.IsNullOrEmpty(value))
                {
                    return FillRule.EvenOdd;
                }
                if (value == "evenodd")
                {
                    return FillRule.EvenOdd;
                }
                throw new NotSupportedException("value is not specified.");
            }
            catch (Exception e)
            {
                throw new SvgIconException(String.Format("Could not convert value '{0}' to {1}. Look at inner exception.", value, "FillRule"), e);
            }
        }
        /// <summary>
        /// GeometryConverter reads WPF path markup, which covers SVG path data such as "M0,0 L10,10
        /// Z". Empty input gives null.
        /// </summary>
        public static Geometry ToGeometry(string value)
        {
            try
            {
                if (String.IsNullOrEmpty(value))
                {
                    return null;
                }
                return new GeometryConverter().ConvertFromString(value) as Geometry;
            }
            catch (Exception e)
            {
                throw new SvgIconException(String.Format("Could not convert value '{0}' to {1}. Look at inner exception.", value, "Geometry"), e);
            }
        }
        /// <summary>
        /// Empty input gives Flat and "round" gives Round. Other values, such as "square", are
        /// wrapped in SvgIconException.
        /// </summary>
        public static PenLineCap ToPenLineCap(string value)
        {
            try
            {
                if (String.IsNullOrEmpty(value))
                {
                    return PenLineCap.Flat;
                }
                if (value == "round")
                {
                    return PenLineCap.Round;
                }
                throw new NotSupportedException("value is not specified.");
            }
            catch (Exception e)
            {
                throw new SvgIconException(String.Format("Could not convert value '{0}' to {1}. Look at inner exception.", value, "PenLineCap"), e);
            }
        }
        /// <summary>
        /// Empty input gives Miter and "round" gives Round. Other values, such as "bevel", are
        /// wrapped in SvgIconException.
        /// </summary>
        public static PenLineJoin ToPenLineJoin(string value)
        {
            try
            {
                if (String.IsNullOrEmpty(value))
                {
                    return PenLineJoin.Miter;
                }
                if (value == "round")
                {
                    return PenLineJoin.Round;
                }
                throw new NotSupportedException("value is not specified.");
            }
            catch (Exception e)
            {
                throw new SvgIconException(String.Format("Could not convert value '{0}' to {1}. Look at inner exception.", value, "PenLineJoin"), e);
            }
        }
        /// <summary>
        /// Parses point lists such as "0,0 10,0 10,10". Empty input gives null.
        /// </summary>
        public static PointCollection ToPoints(string value)
        {
            try
            {
                if (String.IsNullOrEmpty(value))
                {
                    return null;
                }
                return new PointCollectionConverter().ConvertFrom(value) as PointCollection;
            }
            catch (Exception e)
            {
                throw new SvgIconException(String.Format("Could not convert value '{0}' to {1}. Look at inner exception.", value, "PointCollection"), e);
            }
        }

        /// <summary>
        /// Empty input returns null before the try, so it is never wrapped.
        /// </summary>
        public static Transform ToTransform(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return null;
            }
            try
            {
                // <g transform="matrix(1.25 0 0 -1.25 0 50)" />
                var groups = Regex.Match(value, "matrix\\(([^)]+)\\)").Groups;
                if (groups.Count > 1)
                {
                    // The six numbers inside matrix(...) go to TransformConverter as a matrix, so
                    // "matrix(1.25 0 0 -1.25 0 50)" scales by 1.25, flips Y and offsets Y by 50.
                    return new TransformConverter().ConvertFrom(groups[1].Value) as Transform;
                }
                // <g transform="translate(-5, -5)" />
                groups = Regex.Match(value, "translate\\(([^)]+)\\)").Groups;
                if (groups.Count > 1)
                {
                    // Prefixing the identity "1,0,0,1," turns translate(-5, -5) into "1,0,0,1,-5,
                    // -5", which is a matrix with OffsetX -5 and OffsetY -5.
                    return new TransformConverter().ConvertFrom(String.Format("{0}{1}", "1,0,0,1,", groups[1].Value)) as Transform;
                }
                return new TransformConverter().ConvertFrom(value) as Transform;
            }
            catch (Exception e)
            {
                throw new SvgIconException(String.Format("Could not convert value '{0}' to {1}. Look at inner exception.", value, "Transform"), e);
            }
        }
    }
}
