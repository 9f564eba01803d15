using System;
using System.Runtime.Serialization;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleSelector
{
    /// <summary>
    /// Ausnahme bei der ArticleSelectorPresenter-Klasse.
    /// </summary>
    [Serializable]
    public class ArticleSelectorPresenterException : Exception
    {
        #region ConstructorsDestructors

        /// <inheritdoc/>
        public ArticleSelectorPresenterException()
        {
        }

        /// <inheritdoc/>
        public ArticleSelectorPresenterException(string message) : base(message)
        {
        }

        /// <inheritdoc/>
        public ArticleSelectorPresenterException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <inheritdoc/>
        protected ArticleSelectorPresenterException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }
}
