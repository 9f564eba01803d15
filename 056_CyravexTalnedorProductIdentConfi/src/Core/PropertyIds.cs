using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Core
{
    /// <summary>
    /// Catalogue properties of the identification articles the actions read.
    /// </summary>
    internal struct PropertyIds
    {
        public const string TransponderMemory = ArticleProperties.Keys.TransponderMemory;
    }
}
