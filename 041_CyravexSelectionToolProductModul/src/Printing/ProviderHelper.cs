namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Printing
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using Base.Prism.SelectionTool.BaseModules.Image;
    using ValueObjects;
    /// <summary>
    /// Helpers that scale device graphics to the printed page and flatten pin assignment tables
    /// into printable rows.
    /// </summary>
    public static class ProviderHelper
    {
        /// <summary>
        ///     Scales the specified <paramref name="graphics" />, so that the highest graphic is scaled to <paramref name="scaleMaxHeight" />
        ///     ; width is scaled proportional
        /// </summary>
        /// <param name="graphics">The graphics</param>
        /// <param name="scaleMaxHeight">Height</param>
        /// <returns>Scaled Graphic Object with Properties</returns>
        public static List<GraphicPropertiesObject> GetScaledGraphics1D(List<GraphicObject> graphics, int scaleMaxHeight)
        {
            // Throws InvalidOperationException when the list is empty.
            var scaleableHeight = graphics.Max(item => item.Height);

            // Height is a double, so this is floating division: with a maximum of 200 and a
            // tallest graphic of 400 the factor is 0.5. A tallest height of zero gives infinity.
            var scaleFactor = scaleMaxHeight / scaleableHeight;

            var graphicsWithProperties = new List<GraphicPropertiesObject>();
            foreach (var graphicObject in graphics)
            {
                var desiredSize = GetDesiredSize(scaleFactor, graphicObject);
                // The image is rendered only when the print object reads its bytes, and again on
                // each read.
                var newGraphicObject = new GraphicPropertiesObject(() => GetImage(graphicObject, desiredSize), graphicObject.Properties) { Slot = graphicObject.Slot };
                graphicsWithProperties.Add(newGraphicObject);
            }

            return graphicsWithProperties;
        }

        /// <summary>
        /// Decodes the exported image, resizes it to the given size and returns it re-encoded as
        /// BMP bytes.
        /// </summary>
        private static byte[] GetImage(GraphicObject graphicObject, Size size)
        {
            Image loadedImage;
            Bitmap image;

            using (var ms = new MemoryStream(graphicObject.ExportedImage))
            {
                loadedImage = Image.FromStream(ms);
                // The decoded image is resized while its stream is still open.
                image = new Bitmap(loadedImage, size);
            }

            using (var ms = new MemoryStream())
            {
                image.Save(ms, ImageFormat.Bmp);
                return ms.ToArray();
            }
        }

        /// <summary>
        ///     Gets the scaled graphics.
        ///     Scales width, proportional, if <paramref name="scaleMaxWidth" /> is exceeded
        ///     or height, proportional, if <paramref name="scaleMaxHeight" /> is exceeded
        ///     or neither if neither exceeded.
        /// </summary>
        /// <param name="graphics">The Graphics</param>
        /// <param name="scaleMaxWidth">maximum width</param>
        /// <param name="scaleMaxHeight">maximum height</param>
        /// <returns>Scaled Graphic Object with Properties</returns>
        public static List<GraphicPropertiesObject> GetScaledGraphics2D(List<GraphicObject> graphics, int scaleMaxWidth, int scaleMaxHeight)
        {
            var graphicsWithProperties = new List<GraphicPropertiesObject>();

            foreach (var graphicObject in graphics)
            {
                // Null means the graphic already fits in both directions and is kept at its
                // original size.
                var desiredSize = GetDesiredSize(graphicObject, scaleMaxWidth, scaleMaxHeight);
                if (null == desiredSize)
                {
                    graphicsWithProperties.Add(new GraphicPropertiesObject(() => graphicObject.ExportedImage, graphicObject.Properties) { Slot = graphicObject.Slot });
                }
                else
                {
                    // The desired size is captured, so the resize happens only when the bytes are
                    // read.
                    var graphicObjectWithProperties = new GraphicPropertiesObject(() => { return GetImage(graphicObject, new Size(desiredSize.Item1, desiredSize.Item2)); }, graphicObject.Properties) { Slot = graphicObject.Slot };
                    graphicsWithProperties.Add(graphicObjectWithProperties);
                }
            }

            return graphicsWithProperties;
        }

        /// <summary>
        /// Scales along the direction that overshoots its limit the most, keeping the aspect ratio.
        /// </summary>
        private static Tuple<int, int> GetDesiredSize(GraphicObject graphicObject, int scaleMaxWidth, int scaleMaxHeight)
        {
            var heightDifference = graphicObject.Height - scaleMaxHeight;
            var widthDifference = graphicObject.Width - scaleMaxWidth;

            if (heightDifference <= 0 && widthDifference <= 0)
            {
                return null;
            }

            double fact;
            // A tie scales by height. Example: 240x500 against 200x400 overshoots by a ratio of
            // 1.2 in width and 1.25 in height, so fact is 0.8 and the result is 192x400.
            if (graphicObject.Height / scaleMaxHeight >= graphicObject.Width / scaleMaxWidth)
            {
                fact = scaleMaxHeight / graphicObject.Height;
                // Casts truncate, so a result can fall short of the limit by up to one pixel.
                return Tuple.Create((int)(fact * graphicObject.Width), (int)(fact * graphicObject.Height));
            }

            fact = scaleMaxWidth / graphicObject.Width;
            return Tuple.Create((int)(fact * graphicObject.Width), (int)(fact * graphicObject.Height));
        }

        /// <summary>
        ///     Gets the height
        /// </summary>
        /// <param name="graphicPresenter">The graphic presenter</param>
        /// <returns>
        ///     The <see cref="double" />
        /// </returns>
        public static double GetHeight(IGraphicPresenterArea graphicPresenter)
        {
            // Height of the area itself, used when no sub-area reaches further down.
            var firstResult = graphicPresenter.AreaSize.Item2;
            var subAreas = graphicPresenter.SubImageAreas;

            if (!subAreas.Any())
            {
                return firstResult;
            }

            // A sub-area's bottom edge is its top offset plus its height; the largest bottom edge
            // wins if it exceeds the area height.
            var maxHeight = subAreas.Max(item => item.AreaSize.Item2 + item.AreaPosition.Item2);
            if (maxHeight > firstResult)
            {
                return maxHeight;
            }

            return firstResult;
        }

        private static Size GetDesiredSize(double scaleFactor, GraphicObject graphicObject)
        {
            // Convert.ToInt32 rounds half to even, so 0.5 x 5 = 2.5 becomes 2.
            var width = Convert.ToInt32(scaleFactor * graphicObject.Width);
            var height = Convert.ToInt32(scaleFactor * graphicObject.Height);

            return new Size(width, height);
        }

        /// <summary>
        ///     Gets the values of pin assignment of a module / accessory table.
        /// </summary>
        /// <param name="pinAssignmentTable">The pin assignment table.</param>
        /// <returns>
        ///     The <see cref="IEnumerable{PinAssignmentRowObject}" />.
        /// </returns>
        public static IEnumerable<PinAssignmentRowObject> CreatePinAssignment(DataTable pinAssignmentTable)
        {
            // The first row is always the column header, followed by one row per data row with
            // every cell turned into a string.
            var pinAssignment = new List<PinAssignmentRowObject>();

            var columnHeader = pinAssignmentTable.Columns.Cast<DataColumn>().Select(column => column.ColumnName).ToList();

            pinAssignment.Add(new PinAssignmentRowObject(columnHeader));
            // DBNull cells turn into empty strings through ToString.
            pinAssignment.AddRange(pinAssignmentTable.Rows.Cast<DataRow>().Select(dataRow => new PinAssignmentRowObject(dataRow.ItemArray.Select(item => item.ToString()).ToList())));

            return pinAssignment;
        }
    }
}
