using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Core
{
    /// <summary>
    /// A rule run by the processor when an element named in Triggers has changed.
    /// </summary>
    public interface ITriggeredAction
    {
        /// <summary>
        /// Skipped by the initial run over the whole model.
        /// </summary>
        bool ExecuteOnlyOnUserChange { get; }

        IEnumerable<string> Triggers { get; }

        void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions);
    }
}
