using Cyravex.Cache;

namespace Cyravex.Base.SelectionTool.Services
{
    /// <summary>
    /// interface for caching service
    /// </summary>
    public interface ISessionCacheAppComponent
    {
        /// <summary>
        /// return the commercial data cache (price and translation)
        /// </summary>
        ICache<string, object> CommercialDataCache { get; }
    }
}
