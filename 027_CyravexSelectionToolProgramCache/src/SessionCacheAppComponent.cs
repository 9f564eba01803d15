using Cyravex.Cache;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Text;

namespace Cyravex.SelectionTool.Program.Cache
{
    /// <summary>
    /// The program layer session cache component.
    /// </summary>
    public class SessionCacheAppComponent : ISessionCacheAppComponent
    {
        #region Constructors
        /// <summary>
        /// One commercial data cache per session component instance; the main component reaches it
        /// through the service locator rather than holding it.
        /// </summary>
        public SessionCacheAppComponent()
        {
            CommercialDataCache = new Cache<string, object>();
        }
        #endregion

        #region Properties

        /// <summary>
        /// A cache for the commercial layer.
        /// </summary>
        public ICache<string, object> CommercialDataCache
        {
            // Get-only, so the same cache object is kept for this instance's lifetime.
            get;
        }
        #endregion
    }
}
