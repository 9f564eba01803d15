namespace Cyravex.Business.SelectionTool.Model
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// A selection option representing a spinner box that is used as a search parameter
    /// </summary>
    [Serializable]
    public class SearchOption : SpinnerOption
    {
        /// <summary>
        /// Id string of this selection type
        /// </summary>
        public const string SelectionTypeIdString = "ASS.SA.5";

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchOption"/> class.
        /// </summary>
        /// <param name="selectionTypeId">The selection type id string from the database</param>
        public SearchOption(string selectionTypeId)
            : base(selectionTypeId)
        {
            // The type is set in both constructors, so a deserialized instance is always tagged
            // "SearchOption" whatever the base restored.
            this.Type = "SearchOption";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchOption"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected SearchOption(SerializationInfo info,
                         StreamingContext context)
            : base(info, context)
        {
            // Overrides any Type the base deserialization restored.
            this.Type = "SearchOption";
        }
    }
}
