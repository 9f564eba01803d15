using System;
using Cyravex.Business.Model;
using Cyravex.FrameworkExtension.Graph;
using Cyravex.Graph;

namespace Cyravex.Business.ProductDefinition.Model.BaseObjects
{
    /// <summary>
    /// Graph node holding the result found for one searched MLFB; it adds no properties beyond the
    /// searched MLFB and what the node base provides.
    /// </summary>
    public class MlfbSearchResult : XNode, IBusinessObject
    {
        #region Constructor

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="T:Cyravex.Business.ProductDefinition.Model.BaseObjects.MlfbSearchResult" />-Klasse.
        /// </summary>
        /// <param name="searchMlfb">Die MLFB, zu welcher das Ergebnis gefunden wurde.</param>
        public MlfbSearchResult(String searchMlfb)
        {
            // The searched MLFB is stored as given; the constructor performs no check for null or
            // empty input.
            this.SearchMlfb = searchMlfb;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Property, welche die MLFB enthält, zu welcher das Ergebnis gefunden wurde.
        /// </summary>
        public String SearchMlfb { get; set; }

        #endregion
    }
}
