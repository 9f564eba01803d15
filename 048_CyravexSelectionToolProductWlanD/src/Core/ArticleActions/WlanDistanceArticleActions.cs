namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core.ArticleActions
{
    using System;
    using System.Collections.Generic;
    using Cyravex.Graph;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Core;

    /// <summary>
    /// Basisklasse für die Artikelermittlung.
    /// </summary>
    internal abstract class WlanDistanceArticleActions : IArticleAction
    {
        /// <summary>
        /// Liest die Artikelinformationen aus der angegebenen Seite.
        /// </summary>
        /// <param name="model">Das Modell.</param>
        public abstract IEnumerable<Tuple<string, int>> GetArticles(IGraph model);
    }
}
