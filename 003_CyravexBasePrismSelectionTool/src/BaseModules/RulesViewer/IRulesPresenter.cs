using System;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer
{
    /// <summary>
    /// Presenter contract for the rules view. The view is refreshed for one identifiable at a time.
    /// </summary>
    public interface IRulesPresenter : IDisposable
    {
        #region public methods

        /// <summary>
        ///     Refreshes the specified identifiable.
        /// </summary>
        /// <param name="identifiable">The identifiable.</param>
        void Refresh(Identifiable identifiable);

        #endregion
    }
}
