/*
 * Declares a serializable exception that carries an optional message and inner cause, and adds no
 * data beyond what Exception already stores.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser
{
    [Serializable]
    public class ArticleChooserPresenterException : Exception
    {
        public ArticleChooserPresenterException()
        {
        }

        public ArticleChooserPresenterException(string message)
            : base(message)
        {
        }

        public ArticleChooserPresenterException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// The runtime calls this when deserializing, and it restores the message and inner
        /// exception by passing them to the Exception base.
        /// </summary>
        protected ArticleChooserPresenterException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
