using System.Diagnostics;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Messaging;

namespace Cyravex.Base.Prism.SelectionTool.Messages
{
    /// <summary>
    /// Wird geworfen, wenn Artikeleigenschaften (nicht mehr nur EC) angezeigt werden sollen.
    /// </summary>
    [DebuggerDisplay("Article={Article}")]
    public class ShowArticlePropertiesTechMessage : Message
    {
        /// <summary>
        /// The article whose properties should be shown; subclasses may replace it.
        /// </summary>
        public Article Article { get; protected set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowArticlePropertiesTechMessage"/> class.
        /// </summary>
        public ShowArticlePropertiesTechMessage(object sender, Article article)
            : base(sender)
        {
            Article = article;
        }
    }
}
