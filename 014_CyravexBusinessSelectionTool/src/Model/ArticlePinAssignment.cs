namespace Cyravex.Business.SelectionTool.Model
{
    /// <summary>
    /// Contains the assignment between an article and a position.
    /// </summary>
    public class ArticlePinAssignment
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ArticlePinAssignment"/> class.
        /// </summary>
        /// <param name="mlfb">An article's mlfb.</param>
        /// <param name="position">The position of the pin.</param>
        /// <param name="textPosition">The text of the pin's position.</param>
        /// <param name="mapping">The mapping option's id.</param>
        /// <param name="value">The value of the pin's connection.</param>
        public ArticlePinAssignment(string mlfb, string position, string textPosition, string mapping, string value)
        {
            // All values are stored as given, with no checks; null is accepted for each.
            this.Mlfb = mlfb;
            this.Position = position;
            this.PositionText = textPosition;
            // Holds the id of the mapping option, not the option object itself.
            this.Mapping = mapping;
            this.Value = value;
        }

        /// <summary>
        /// Gets the mapping option.
        /// </summary>
        public string Mapping { get; private set; }

        /// <summary>
        /// Gets the MLFB.
        /// </summary>
        public string Mlfb { get; private set; }

        /// <summary>
        /// Gets the option.
        /// </summary>
        public string Position { get; private set; }

        /// <summary>
        /// Gets the position text.
        /// </summary>
        public string PositionText { get; private set; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public string Value { get; private set; }
    }
}
