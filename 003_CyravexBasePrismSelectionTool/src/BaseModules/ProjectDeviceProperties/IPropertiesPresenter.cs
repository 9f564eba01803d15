using System;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectDeviceProperties
{
    /// <summary>
    /// Presenter contract for the project and device properties view. It does not open anything
    /// itself: each Open... event asks the subscriber to open the article selector, the
    /// configurator, the 24V or IPC assistant, or the order list.
    /// </summary>
    public interface IPropertiesPresenter : IDisposable
    {
        #region public methods

        /// <summary>
        /// Refreshes this instance.
        /// </summary>
        void Refresh();

        /// <summary>
        /// Resets this instance.
        /// </summary>
        void Reset();

        #endregion

        #region events

        /// <summary>
        /// Occurs when the user wants to open the ArticleSelector.
        /// </summary>
        event Action OpenArticleSelector;

        /// <summary>
        /// Occurs when the user wants to open the configuration page.
        /// </summary>
        event Action OpenConfigurator;

        /// <summary>
        /// Occurs when the user wants to use the 24V configuration assistant
        /// </summary>
        event Action OpenDc24VoltConfigurator;

        /// <summary>
        /// Occurs when the user wants to use the IPC configuration assistant
        /// </summary>
        event Action OpenIpcConfigurator;

        /// <summary>
        /// Occurs when the user wants to open the order list.
        /// </summary>
        event Action OpenOrderList;

        #endregion
    }
}
