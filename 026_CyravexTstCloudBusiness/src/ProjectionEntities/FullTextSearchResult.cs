namespace Cyravex.TstCloud.Business.ProjectionEntities
{
    /// <summary>
    /// Enthaltene Information zu einem Ergebnis des Volltext-Suchergebnisses
    /// </summary>
    public class FullTextSearchResult
    {
        /// <summary>
        /// ID des Suchergebnisses (je nach ErgebnisType: Strukturstückliste-ID oder Teileartikelnummer oder GTIN-Code)
        /// </summary>
        public string MappingId { get; set; }

        /// <summary>
        /// Der angezeigte Namen des Suchergenisses
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// ImageUrl - Ergebnisbild
        /// </summary>
        public string ImageUrl { get; set; }

        /// <summary>
        /// Der erwartete Ergebnistyp
        /// </summary>
        public string MappingResultType { get; set; }
    }
}
