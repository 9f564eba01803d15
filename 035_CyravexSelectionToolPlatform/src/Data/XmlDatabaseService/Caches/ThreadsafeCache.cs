using System;
using System.Threading.Tasks;

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches
{
    /// <summary>
    /// Provides a thread safe cache which does not allow unblocked shared read and write operations. 
    /// This is achieved by a lock and can affect your performance.
    /// </summary>
    /// <typeparam name="TCache">
    /// The type of the underlying cache.
    /// </typeparam>
    public abstract class ThreadsafeCache<TCache>
    {
        #region Fields

        private readonly object _lock = new object();

        private TCache _cache;
        private bool _loaded;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Provides thread safe access to the content provided by <see cref="GetContent()"/>.
        /// </summary>
        /// <remarks>
        /// If the cache is empty the getter implicitly calls <see cref="Load()"/>.
        /// </remarks>
        public TCache Cache
        {
            // Every read goes through Load, so the first access pays the full parse cost on the
            // calling thread.
            get
            {
                Load();
                return _cache;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Clears the cache, so that the next access loads the data again.
        /// </summary>
        public void Clear()
        {
            lock (_lock)
            {
                // Resetting the flag before the content makes the next Cache access reload instead
                // of returning the default value.
                _loaded = false;
                _cache = default(TCache);
            }
        }

        /// <summary>
        /// Can be called explicitly to force a load of the data.
        /// </summary>
        public void Load()
        {
            // Unlocked fast path; _loaded is set only after _cache is assigned, so a true value
            // means content is present.
            if (_loaded)
            {
                return;
            }

            lock (_lock)
            {
                // Checked again inside the lock because another thread may have finished loading
                // while this one waited.
                if (_loaded)
                {
                    return;
                }

                // If GetContent throws, _loaded stays false and the next access retries the load.
                _cache = GetContent();
                _loaded = true;
            }
        }

        /// <summary>
        /// The asynchronous version of <see cref="Load"/>, which creates a task and awaits the loading process.
        /// </summary>
        public async void LoadAsync()
        {
            // Being async void, the load cannot be awaited; a failed load is not rethrown here,
            // because _loaded stays false and the next Cache access retries and throws to its caller.
            try
            {
                await Task.Run(() => Load());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Is invoked once and its output is assigned to the property <see cref="Cache"/>.
        /// Every following call of <see cref="Cache"/> will shortcut this method by returning the cached data.
        /// </summary>
        /// <returns>
        /// The content which is held in the cache.
        /// </returns>
        protected abstract TCache GetContent();

        #endregion Methods
    }
}
