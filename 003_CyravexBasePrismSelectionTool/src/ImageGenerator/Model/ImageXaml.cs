using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Cyravex.Windows.Controls.Xaml;

namespace Cyravex.Base.Prism.SelectionTool.ImageGenerator.Model
{
    ///<summary>
    /// Model holding the content of a Xaml file.
    ///</summary>
    public class ImageXaml : IDisposable, ICloneable
    {
        /// <summary>
        /// <see cref="ImageXaml"/> stores separate properties for the Xaml string,
        /// and the file-path of potential fallback images.
        /// The <see cref="ImageScaleFactor"/> is needed to calculate the size
        /// which is required to display the <see cref="ImageXaml"/>.
        /// </summary>
        public ImageXaml(XElement xamlContent, string imagePath)
        {
            XamlContent = xamlContent;
            ImagePath = imagePath;
        }

        public const double DefaultScaleFactor = 0.5;

        /// <summary>
        /// Shallow copy: XamlContent and CustomizeProperties are shared with the source, but Reset
        /// on the copy only clears the copy's own references.
        /// </summary>
        public object Clone()
        {
            return new ImageXaml(XamlContent, ImagePath)
            {
                CustomizeProperties = CustomizeProperties
            };
        }

        public IEnumerable<XamlRendererCustomizeProperty> CustomizeProperties { get; set; }

        public void Dispose()
        {
            Reset();
        }

        public string ImagePath { get; set; }

        /// <summary>
        /// ImagePath is kept, so a reset image can still show its bitmap fallback.
        /// </summary>
        public void Reset()
        {
            XamlContent = null;
            CustomizeProperties = null;
        }

        /// <summary>
        /// Gets the <see cref="ImageScaleFactor"/> defined in the xaml file of
        /// the representing product. If it does not exist, <see cref="DefaultScaleFactor"/>
        /// will be used.
        /// </summary>
        public double ImageScaleFactor
        {
            get
            {
                // Bitmap-only images (no XamlContent) always use the default scale.
                if (XamlContent == null)
                    return DefaultScaleFactor;
                // Throws if CustomizeProperties is null while XamlContent is set; the value must
                // parse as an invariant-culture number, e.g. "1.5" gives 1.5 * 0.5 = 0.75.
                var scales = from xamlRendererCustomizeProperty in CustomizeProperties
                             where xamlRendererCustomizeProperty.PropertyName == "BaseXamlScaleFactor"
                             select Convert.ToDouble(xamlRendererCustomizeProperty.PropertyValue, System.Globalization.CultureInfo.InvariantCulture);
                // Only the first matching property counts; later duplicates are ignored.
                foreach (var scale in scales)
                {
                    return scale * DefaultScaleFactor;
                }
                return DefaultScaleFactor;
            }
        }

        public XElement XamlContent { get; set; }
    }
}
