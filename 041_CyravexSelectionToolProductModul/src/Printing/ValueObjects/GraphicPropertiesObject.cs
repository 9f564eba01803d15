using System;
using System.Collections.Generic;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Printing.ValueObjects
{
    /// <summary>
    ///     Object for printing a byte array of a Graphic with its properties
    /// </summary>
    public class GraphicPropertiesObject
    {
        private readonly Func<byte[]> _imageFunc;

        /// <summary>
        ///     Initializes a new instance of the <see cref="GraphicPropertiesObject" /> class.
        /// </summary>
        /// <param name="imageFunc">Function that gets Image as Byte Array</param>
        /// <param name="properties">The Properties</param>
        public GraphicPropertiesObject(Func<byte[]> imageFunc, IEnumerable<PropertiesObject> properties)
        {
            _imageFunc = imageFunc;
            Properties = properties;
        }

        /// <summary>
        ///     Gets the Graphic Byte Array
        /// </summary>
        public byte[] GraphicByteArray => _imageFunc();

        /// <summary>
        ///     Gets or sets the Graphic Properties.
        /// </summary>
        public IEnumerable<PropertiesObject> Properties { get; set; }

        /// <summary>
        ///     Gets or sets the slot this graphic is placed.
        /// </summary>
        /// <value>
        ///     The slot position.
        /// </value>
        public string Slot { get; set; }
    }
}
