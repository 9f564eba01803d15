/*
 * Keeps the program layer's caches: the text cache is created once per instance, while the
 * commercial data cache is borrowed from the session cache component through the service locator.
 */
using Cyravex.Cache;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Text;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Program.Cache
{
    /// <summary>
    /// The program layers cache component.
    /// </summary>
    public class CacheAppComponent : ICacheAppComponent
    {
        #region Constructors

        public CacheAppComponent()
        {
            IpcTextCache = new Cache<TextKey, string>();
        }
        #endregion;

        #region Properties

        /// <summary>
        /// A cache for the commercial layer.
        /// </summary>
        public ICache<string, object> CommercialDataCache
        {
            get
            {
                // Resolved on every read, so the locator must be set up first.
                return ServiceLocator.Current.GetInstance<ISessionCacheAppComponent>().CommercialDataCache;
            }
        }

        public ICache<TextKey, string> IpcTextCache
        {
            get;
        }
        #endregion;
    }
}
