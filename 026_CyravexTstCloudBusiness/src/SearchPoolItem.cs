#region

using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#endregion

namespace Cyravex.TstCloud.Business
{
    /// <summary>
    /// Vorberechneter Eintrag für die Volltextsuche; die Weight-Werte und SearchContext-Felder
    /// werden gespeichert statt zur Abfragezeit berechnet.
    /// </summary>
    public class SearchPoolItem
    {
        /// <summary>
        ///     The article type - Weight
        /// </summary>
        public int ArticleTypeWeight { get; set; }

        /// <summary>
        ///     The ExportMall - Weight
        /// </summary>
        public int ExportMallWeight { get; set; }

        /// <summary>
        ///     Identity
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        /// <summary>
        ///     The device type names (comma seperated list)
        /// </summary>
        public string DeviceTypeNames { get; set; }

        /// <summary>
        ///     The name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     The image-url
        /// </summary>
        public string ImageUrl { get; set; }

        /// <summary>
        ///     The language code
        /// </summary>
        public string LanguageCode { get; set; }

        /// <summary>
        ///     Strukturstückliste-ID oder Teileartikelnummer oder GTIN-Code
        /// </summary>
        public string MappingId { get; set; }

        /// <summary>
        ///     MappingResultType
        /// </summary>
        public string MappingResultType { get; set; }

        /// <summary>
        ///     Genereller Suchkontext
        /// </summary>
        public string SearchContextGeneral { get; set; }

        /// <summary>
        ///     Suchkontext des Namens
        /// </summary>
        public string SearchContextName { get; set; }

        /// <summary>
        ///     Suchkontext des Mapping-IDs
        /// </summary>
        public string SearchContextMappingId { get; set; }
    }
}
