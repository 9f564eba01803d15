/*
 * Holds the SVG attribute names, element names, attribute values, regular expressions and unit
 * suffix that icon code compares against or matches. The strings follow the SVG spelling exactly,
 * since SVG names are case-sensitive, so an element named linearGradient only matches with that
 * mixed case. Style appears both as an attribute and as an element, so the nesting type decides
 * which is meant.
 */
namespace Cyravex.Windows.Controls.Icons
{
    internal static class SvgConstants
    {
        /// <summary>
        /// Attribute names as written in SVG markup, including hyphenated presentation attributes
        /// such as stroke-linejoin and stop-color.
        /// </summary>
        public struct Attributes
        {
            public const string D = "d";
            public const string Fill = "fill";
            public const string Cx = "cx";
            public const string Cy = "cy";
            public const string R = "r";
            public const string Href = "href";
            public const string Width = "width";
            public const string Height = "height";
            public const string Stroke = "stroke";
            public const string StrokeLinecap = "stroke-linecap";
            public const string StrokeLineJoin = "stroke-linejoin";
            public const string StrokeMiterlimit = "stroke-miterlimit";
            public const string FillOpacity = "fill-opacity";
            public const string Points = "points";
            public const string FillRule = "fill-rule";
            public const string X = "x";
            public const string Y = "y";
            public const string X1 = "x1";
            public const string Y1 = "y1";
            public const string X2 = "x2";
            public const string Y2 = "y2";
            public const string Transform = "transform";
            public const string Style = "style";
            public const string Type = "type";
            public const string Class = "class";
            public const string Opacity = "opacity";
            public const string Id = "id";
            public const string Offset = "offset";
            public const string StopColor = "stop-color";

            /// <summary>
            /// Literal attribute values and regular expression patterns for parsing attribute text.
            /// </summary>
            public struct Values
            {
                public const string None = "none";
                public const string Round = "round";
                public const string Evenodd = "evenodd";
                /// <summary>
                /// Regular expression whose group captures the image subtype; for
                /// "data:image/png;base64," it captures "png", and the Base64 payload follows the
                /// match.
                /// </summary>
                public const string Base64DataImage = @"data:image/(\w+?);base64,";
                /// <summary>
                /// Captures everything between "matrix(" and the first ")", so
                /// "matrix(1,0,0,1,5,7)" yields "1,0,0,1,5,7"; nested parentheses would cut the
                /// capture short.
                /// </summary>
                public const string TransformMatrix = @"matrix\(([^)]+)\)";
                /// <summary>
                /// Same capture as the matrix pattern but for translate, so "translate(5,7)" yields
                /// "5,7".
                /// </summary>
                public const string TransformTranslate = @"translate\(([^)]+)\)";
                /// <summary>
                /// MIME type carried by the type attribute of a style element holding CSS.
                /// </summary>
                public const string CssStyles = "text/css";
            }
        }

        /// <summary>
        /// Element names matched against SVG tags.
        /// </summary>
        public struct Elements
        {
            public const string Path = "path";
            public const string Image = "image";
            public const string Circle = "circle";
            public const string G = "g";
            public const string Polygon = "polygon";
            public const string Metadata = "metadata";
            public const string Defs = "defs";
            public const string Namedview = "namedview";
            public const string Rect = "rect";
            public const string Style = "style";
            public const string LinearGradient = "linearGradient";
            public const string Stop = "stop";
        }

        public struct TransformConstants
        {
            /// <summary>
            /// In SVG matrix(a,b,c,d,e,f), arguments starting with 1,0,0,1 describe a pure
            /// translation by e and f, so "1,0,0,1,5,7" shifts by 5 and 7.
            /// </summary>
            public const string MatrixToTranslate = "1,0,0,1,";
        }

        /// <summary>
        /// Unit suffix that can follow numeric lengths, as in width="24px".
        /// </summary>
        public struct Units
        {
            public const string Px = "px";
        }
    }
}
