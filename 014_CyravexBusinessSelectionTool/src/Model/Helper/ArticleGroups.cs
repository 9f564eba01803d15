/*
 * Gives the rules short constant names for the article group values in
 * ArticleProperties.Values.ArticleGroup, so a rule can write ArticleGroups.Cpu instead of the full
 * path. Each constant holds exactly the value of the constant it names, and the class has no
 * logic.
 */
namespace Cyravex.Business.SelectionTool.Model.Helper
{
    /// <summary>
    /// Short names for the article groups of <see cref="ArticleProperties.Values.ArticleGroup"/> that
    /// the rules check articles against.
    /// </summary>
    public class ArticleGroups
    {
        /// <summary>
        /// Only the member name differs from its source, Cpu against CPU; the value is the same.
        /// Because these are const fields, their values are copied into the code that uses them at
        /// compile time, so changing a source value requires rebuilding those users.
        /// </summary>
        public const string Cpu = ArticleProperties.Values.ArticleGroup.CPU;
        public const string DirectStarter = ArticleProperties.Values.ArticleGroup.DirectStarter;
        public const string DistanceModule = ArticleProperties.Values.ArticleGroup.DistanceModule;
        public const string DpMasterInterface = ArticleProperties.Values.ArticleGroup.DpMasterInterface;
        public const string ExtenderModule = ArticleProperties.Values.ArticleGroup.ExtenderModule;
        public const string Fkit = ArticleProperties.Values.ArticleGroup.Fkit;
        public const string FrontConnector = ArticleProperties.Values.ArticleGroup.FrontConnector;
        public const string FrontConnectorScrewContacts = ArticleProperties.Values.ArticleGroup.FrontConnectorScrewContacts;
        public const string FrontConnectorSpringContacts = ArticleProperties.Values.ArticleGroup.FrontConnectorSpringContacts;
        public const string InputOutputHcs = ArticleProperties.Values.ArticleGroup.InputOutputHcs;
        /// <summary>
        /// Interfacemodule and Powermodule keep the casing of their source names.
        /// </summary>
        public const string Interfacemodule = ArticleProperties.Values.ArticleGroup.Interfacemodule;
        public const string PoePortExtender = ArticleProperties.Values.ArticleGroup.PoePortExtender;
        public const string Powermodule = ArticleProperties.Values.ArticleGroup.Powermodule;
        public const string PowerOutputModule = ArticleProperties.Values.ArticleGroup.PowerOutputModule;
        public const string PowerOutputModuleLowend = ArticleProperties.Values.ArticleGroup.PowerOutputModuleLowend;
        public const string PowerSupply = ArticleProperties.Values.ArticleGroup.PowerSupply;
        public const string Profinet = ArticleProperties.Values.ArticleGroup.Profinet;
        public const string PseudoArticle = ArticleProperties.Values.ArticleGroup.PseudoArticle;
        public const string ReverseStarter = ArticleProperties.Values.ArticleGroup.ReverseStarter;
        public const string Standard = ArticleProperties.Values.ArticleGroup.Standard;
    }
}
