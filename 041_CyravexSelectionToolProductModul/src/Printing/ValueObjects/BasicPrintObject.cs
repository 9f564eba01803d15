namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Printing.ValueObjects
{
    /// <summary>
    ///     The basic print object.
    /// </summary>
    public class BasicPrintObject
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="BasicPrintObject" /> class.
        /// </summary>
        /// <param name="text">The text.</param>
        public BasicPrintObject(string text)
        {
            Text = text;
        }

        /// <summary>
        ///     Gets or sets the text.
        /// </summary>
        /// <value>
        ///     The text.
        /// </value>
        public string Text { get; set; }
    }
}
