using Cyravex.Cache;
using Cyravex.Base.Text;

namespace Cyravex.Base.SelectionTool.Services
{
    /// <summary>
    /// interface for caching service
    /// </summary>
    public interface ICacheAppComponent
    {
        /// <summary>
        /// return the commercial data cache (price and translation)
        /// </summary>
        ICache<string, object> CommercialDataCache { get; }

        /// <summary>
        /// returns the ipc text cache, depends on the current culture used
        /// </summary>
        ICache<TextKey, string> IpcTextCache { get; }
    }
}
