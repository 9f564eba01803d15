using System.Collections.Generic;
using Cyravex.Graph;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Core
{
    /// <summary>
    /// Builds the option model of one configurator and supplies its rules, the triggered actions
    /// in the order they run.
    /// </summary>
    public interface IUserSelectionConfiguratorFactory
    {
        IEnumerable<IArticleAction> ArticleActions { get; }

        IEnumerable<ITriggeredAction> TriggeredActions { get; }

        IGraph CreateRootGraph();
    }
}
