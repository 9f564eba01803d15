using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Common
{
    /// <summary>
    /// The catalogue article groups the device factories of the identification systems test
    /// articles against, by the device type they belong to.
    /// </summary>
    internal struct ArticleGroups
    {
        public struct CodeReadingSystems
        {
            public const string MobileCodeReader = ArticleProperties.Values.ArticleGroup.MobileCodeReader;
            public const string ReaderMv420 = ArticleProperties.Values.ArticleGroup.ReaderMv420;
            public const string ReaderMv440 = ArticleProperties.Values.ArticleGroup.ReaderMv440;
        }

        public struct RfidBusCouplings
        {
            public const string CommunicationModuleAsm456 = ArticleProperties.Values.ArticleGroup.CommunicationModuleAsm456;
        }
    }
}
