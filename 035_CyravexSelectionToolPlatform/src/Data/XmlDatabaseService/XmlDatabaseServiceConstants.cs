using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService
{
    /// <summary>
    /// Fixed values of the XML catalogue database.
    /// </summary>
    internal static class XmlDatabaseServiceConstants
    {
        /// <summary>
        /// Article type codes of the Articles table ("M" module, "R" rack, "A" accessory) mapped to
        /// the article type that catalogue items show.
        /// </summary>
        public static readonly IDictionary<string, string> ArticleTypeToCatalogArticleType = new Dictionary<string, string>
        {
            { "M", "Module" },
            { "R", "Rack" },
            { "A", "Accessory" }
        };

        /// <summary>
        /// Property keys whose values are text ids, the text types GetText accepts.
        /// </summary>
        public static readonly ICollection<string> TextTypes = new HashSet<string>
        {
            ArticleProperties.Keys.ArticleText,
            ArticleProperties.Keys.DeviceFamilyText,
            ArticleProperties.Keys.SpecificationText
        };
    }
}
