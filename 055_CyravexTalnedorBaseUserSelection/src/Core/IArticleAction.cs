using System;
using System.Collections.Generic;
using Cyravex.Graph;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Core
{
    /// <summary>
    /// Reads the order numbers and quantities a model stands for; it must not change the model.
    /// </summary>
    public interface IArticleAction
    {
        IEnumerable<Tuple<string, int>> GetArticles(IGraph model);
    }
}
