/*
 * Stands in for the update service with no effect. Every check, history lookup and download
 * completes at once, the first two with a null result, and the delete and updater-start methods do
 * nothing.
 */
using Cyravex.SelectionTool.Platform.Siemens.Update.Providers;
using System.Threading.Tasks;

namespace Cyravex.SelectionTool.Platform.Siemens.Update
{
    public class DebugUpdateService : IUpdateService
    {
        public Task<UpdateInformation> CheckUpdateAsync()
        {
            return Task.FromResult<UpdateInformation>(null);
        }

        public void DeleteDownloadedFiles()
        {
            
        }

        public Task DownloadUpdateAsync()
        {
            return Task.FromResult<object>(null);
        }

        public Task<AppHistory> GetHistory(string appName)
        {
            return Task.FromResult<AppHistory>(null);
        }

        /// <summary>
        /// Handlers are discarded on add, so subscribers never receive progress from this service.
        /// </summary>
        public event UpdateProgressEventHandler UpdateProgress
        {
            add { }
            remove { }
        }
        
        public void TryStartUpdaterAndExit(params string[] restartArguments)
        {

        }
    }
}
