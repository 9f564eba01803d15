namespace SearchEngine
{
    using System;

    /// <summary>
    /// Contract between the host and a search box. Disposing should stop events and release the
    /// meta info callbacks.
    /// </summary>
    public interface ISearchPresenter<T> : IDisposable
    {
        #region Events: Public

        /// <summary>
        /// Event that is raised when SearchObject has changed whether by search, reset or filter
        /// </summary>
        event Action<T> SearchObjectChanged;

        /// <summary>
        /// Event that is raised when SearchObject has get cleared
        /// </summary>
        event Action SearchObjectCleared;

        #endregion

        #region Properties: Public

        /// <summary>
        /// Place where to access the meta info. i.e display texts, default navigation, etc.
        /// </summary>
        SearchMetaInfo<T> SearchMetaInfo
        {
            // Can be null, for example after the view model was disposed.
            get;
        }

        #endregion
    }

    /// <summary>
    /// The following enum describes which search is used in the application.
    ///     * Search:   Searching for a completly written text, highlighting the found elements.
    ///     * Filter:   Every input sign filters the content.
    ///     * Undefine: if SearchMetaData is null of SearchInfo is set to "undefined" . This SearchVM doesn't be set in controller for publishing on the eventaggregator.
    /// </summary>
    public enum SearchTypes
    {
        /// <summary>
        /// A search is reported once the text is complete and matches are highlighted.
        /// </summary>
        Search,
        /// <summary>
        /// Every keystroke changes the search object and filters the content.
        /// </summary>
        Filter,
        /// <summary>
        /// Explicit value kept apart from the others; the view model uses it to block change
        /// events.
        /// </summary>
        Undefine = 99,
        Normal
    }
}
