/*
 * Builds a text identifier for a graph element from its TextId property, optionally qualifying it
 * with a fixed base category and a caller-supplied prefix.
 */
using Cyravex.Graph;

namespace Cyravex.Base.Services
{
    /// <summary>
    /// Implementation of the <see cref="INomalizedTextService"/>.
    /// </summary> 
    public class NomalizedTextService : INomalizedTextService
    {
        public const string PropertyKeyTextId = "TextId";    
        public const string BaseCatTextId = "ConfigurationWizard";

        /// <summary>
        /// Returns an empty string for a null element, and an empty id when the property is
        /// missing. Example: prefix "Step" with TextId 42 gives "ConfigurationWizard.Step.42",
        /// while an empty prefix returns "42" alone.
        /// </summary>
        public string GetCatTextId(string prefix, IGraphElement graphElement, string postfix)
        {
            if (graphElement == null)
            {
                return string.Empty;
            }
            object textId = graphElement.GetProperty(PropertyKeyTextId);
            string textIdAsString = textId == null ? string.Empty : textId.ToString();

            if (!string.IsNullOrEmpty(prefix))
            {
                textIdAsString = $"{BaseCatTextId}.{prefix}.{textIdAsString}";
            }
            return textIdAsString;
        }
    }
}
