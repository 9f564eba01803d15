namespace Cyravex.Business.SelectionTool.Migration
{
    /// <summary>
    /// Ids of the article groups the postprocessing rules check articles against.
    /// </summary>
    public static class ArticleGroupIds
    {
        public const string CommunicationModule = "CommunicationModule";
        public const string Cpu = "Cpu";
        public const string Interfacemodule = "Interfacemodule";
        public const string Siplus = "Siplus";
    }
}
