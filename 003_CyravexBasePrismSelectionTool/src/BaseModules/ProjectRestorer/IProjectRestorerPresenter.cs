using System;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectRestorer
{
    /// <summary>
    /// Presenter contract for restoring a project in a popup. RaiseCloseDialog asks the host to
    /// close that popup.
    /// </summary>
    public interface IProjectRestorerPresenter : IDisposable
    {
        #region public methods

        /// <summary>
        ///     Refreshes this instance.
        /// </summary>
        void Refresh();

        /// <summary>
        ///     Resets this instance.
        /// </summary>
        void Reset();

        #endregion

        #region events

        /// <summary>
        ///     Occurs when the module wants to close the popup.
        /// </summary>
        event Action RaiseCloseDialog;

        #endregion
    }
}
