/*
 * Declares the operations for managing releases: creating them with their editions, marking them
 * live or BU, querying live editions and release lists, removing them and setting their texts.
 * Being IDisposable, an implementation should be disposed once a caller is done with it.
 */
namespace Cyravex.TstCloud.Base.Managers
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using Business;

    #endregion

    public interface IReleaseManager : IDisposable
    {
        bool AddLiveRelease(string releaseId, DateTime releaseDate, string person, string comment,
            bool licenseConfirmationRequired);

        bool AddBuRelease(string releaseId, DateTime releaseDate, string person, string comment);
        Release CreateRelease(string name, string version, IEnumerable<ReleaseEdition> releaseEditions);
        ReleaseEdition GetLiveReleaseEdition(string releaseId, string sourceEdition);
        /// <summary>
        /// Version and edition are optional and default to null, so a caller can ask for the newest
        /// live release by source name alone.
        /// </summary>
        ReleaseEdition GetNewestLiveRelease(string sourceName, string sourceVersion = null, string sourceEdition = null);
        IDictionary<Version, Release> GetOrderedLiveReleases(string name, bool includeTexts = false);

        /// <summary>
        ///     Gets all releases of the release identified by releaseId
        /// </summary>
        /// <param name="releaseId">The Release-Id</param>
        /// <returns></returns>
        Release GetReleaseDetails(string releaseId);

        IEnumerable<Release> GetReleases(bool includeTexts = false, bool includeEditions = false);
        bool RemoveLiveRelease(string releaseId);
        bool RemoveRelease(string releaseId);
        bool RemoveReleaseCompletely(string releaseId);
        bool RemoveBuRelease(string releaseId);
        bool SetTexts(string releaseId, IEnumerable<ReleaseText> changedTexts);
    }
}
