using Cyravex.Business.ProductDefinition.Model.Article;

namespace Cyravex.Business.ProductDefinition.Messages
{
    public class ArticleGroupAddedMessage
    {
        /// <summary>
        /// Carries the new group to listeners; null is not rejected.
        /// </summary>
        public ArticleGroupAddedMessage(ArticleGroup newGroup)
        {
            NewGroup = newGroup;
        }

        public ArticleGroup NewGroup { get; set; }
    }
}
