/*
 * Declares creating, reading, updating and removing SignalR users, each looked up by a string id;
 * removals report their outcome as a bool.
 */
namespace Cyravex.TstCloud.Base.Managers
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using Business;

    #endregion

    public interface ISignalRUserManager : IDisposable
    {
        SignalRUser GetSignalRUser(string idToFind);
        SignalRUser UpdateSignalRUser(SignalRUser signalRUser);
        IEnumerable<SignalRUser> GetSignalRUsers();
        void CreateSignalRUser(SignalRUser signalRUser);
        bool RemoveSignalRUser(string idToFind);
        bool RemoveAllSignalRUser();
    }
}
