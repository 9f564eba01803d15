/*
 * Declares server-side file operations on ServerFile values: listing, opening, saving, deleting,
 * locking and unlocking, sharing through ServerSharingInfo, and SignalR hub registration plus a
 * lookup of the locking user by project id.
 */
using System.Collections.Generic;
using Cyravex.Base.ValueObjects;

namespace Cyravex.Base.Services
{
    /// <summary>
    ///   interface encapsulating webclient access to selection tool servierfile services
    /// </summary>
    public interface IServerFileService
    {
        bool CanSave(params ServerFile[] files);
        void CloseSolution();
        /// <summary>
        /// Delete and Save accept several files in one call and return ServerFile sequences.
        /// </summary>
        IEnumerable<ServerFile> Delete(params ServerFile[] files);
        IEnumerable<ServerFile> GetFiles();
        bool LockProjects(params ServerFile[] files);
        ServerFile Open(ServerFile file);
        IEnumerable<ServerFile> Save(params ServerFile[] files);
        /// <summary>
        /// The ServerSharingInfo returned here is the type SharingApplyAndReceive and SharingModify
        /// accept.
        /// </summary>
        ServerSharingInfo SharingActivate(ServerFile file, bool isCollaborativeWorking);
        ServerFile SharingApplyAndReceive(ServerSharingInfo sharingInfo);
        bool SharingDeactivate(ServerFile file);
        ServerSharingInfo SharingGetExistingInformation(ServerFile file);
        bool SharingModify(ServerSharingInfo currentSharingInfo);
        string SignalRGetLockingUser(string projectId);
        void SignalRRegistAtHub(string connectionId);
        bool UnlockFile(params ServerFile[] files);
    }
}
