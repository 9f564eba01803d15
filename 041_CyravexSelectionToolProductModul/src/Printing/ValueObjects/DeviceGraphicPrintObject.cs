using System.Collections.Generic;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Printing.ValueObjects
{
    /// <summary>
    ///     PrintObject for Graphic Objects with Properties
    /// </summary>
    public class DeviceGraphicPrintObject
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="DeviceGraphicPrintObject" /> class.
        /// </summary>
        /// <param name="graphicsWithProperties">Graphics with Properties</param>
        public DeviceGraphicPrintObject(IEnumerable<GraphicPropertiesObject> graphicsWithProperties)
        {
            // The sequence is stored as given, so a lazy query is re-run on each enumeration.
            Graphics = graphicsWithProperties;
        }

        /// <summary>
        ///     Gets the graphics.
        /// </summary>
        /// <value>
        ///     The graphics.
        /// </value>
        public IEnumerable<GraphicPropertiesObject> Graphics { get; }

        /// <summary>
        ///     Gets the identifiable text.
        /// </summary>
        /// <value>
        ///     The identifiable text.
        /// </value>
        public string IdentifiableText { get; set; }
    }
}
