using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Core
{
    /// <summary>
    /// Keys the identification systems store on their connections.
    /// </summary>
    internal struct IdentConstants
    {
        /// <summary>
        /// The zero-based IO-Link port a reader is connected to, on its IO-Link device connection.
        /// </summary>
        public const string IoLinkPortNumber = ArticleProperties.Keys.IoLinkPortNumber;
    }
}
