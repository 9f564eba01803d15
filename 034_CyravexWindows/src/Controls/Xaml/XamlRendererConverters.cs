using System;
using System.Globalization;
using System.Windows.Media;

namespace Cyravex.Windows.Controls.Xaml
{
    /// <summary>
    /// Turns the attribute texts of the rendered content into drawing values. Numbers are read with
    /// the invariant culture; a missing text gives the value that draws nothing.
    /// </summary>
    public static class XamlRendererConverters
    {
        /// <summary>
        /// Null, empty or unreadable text gives 0.
        /// </summary>
        public static double ConvertStringInDouble(string value)
        {
            double result;
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        /// <summary>
        /// A colour name or #-code, e.g. "Black" or "#FF00FF00"; null or empty gives null (no brush).
        /// </summary>
        public static Brush ConvertStringInBrush(string value)
        {
            return string.IsNullOrEmpty(value) ? null : (Brush) new BrushConverter().ConvertFromInvariantString(value);
        }

        /// <summary>
        /// An unknown or missing name gives Uniform, the default of an image.
        /// </summary>
        public static Stretch ConvertStringInStretch(string value)
        {
            Stretch result;
            return Enum.TryParse(value, true, out result) ? result : Stretch.Uniform;
        }

        /// <summary>
        /// Path mini-language, e.g. "M 0,0 L 10,10"; null or empty gives an empty geometry.
        /// </summary>
        public static Geometry ConvertStringToGeometry(string value)
        {
            return string.IsNullOrEmpty(value) ? Geometry.Empty : Geometry.Parse(value);
        }

        /// <summary>
        /// Points such as "0,0 10,0 10,10"; null, empty or unreadable text gives null.
        /// </summary>
        public static PointCollection ConvertStringToPointCollection(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            try
            {
                return PointCollection.Parse(value);
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// An unknown name gives Flat.
        /// </summary>
        public static PenLineCap ConvertEndLineCap(string value)
        {
            PenLineCap result;
            return Enum.TryParse(value, true, out result) ? result : PenLineCap.Flat;
        }
    }
}
