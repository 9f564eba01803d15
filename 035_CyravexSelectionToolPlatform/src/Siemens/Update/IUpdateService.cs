/*
 * Checks for and downloads updates asynchronously, reads app history and deletes downloads. It
 * also tries to launch the updater with restart arguments, and raises progress events.
 */
using System.Threading.Tasks;

namespace Cyravex.SelectionTool.Platform.Siemens.Update
{
    public interface IUpdateService
    {
        Task<UpdateInformation> CheckUpdateAsync();

        void DeleteDownloadedFiles();

        Task DownloadUpdateAsync();

        Task<AppHistory> GetHistory(string appName);

        void TryStartUpdaterAndExit(params string[] restartArguments);

        event UpdateProgressEventHandler UpdateProgress;
    }
}
