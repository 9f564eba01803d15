/*
 * Declares reading tracking objects with their browser environments, filtered by an optional date
 * range or by an id range, plus batch creation and removing all.
 */
namespace Cyravex.TstCloud.Base.Managers
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using Business;

    #endregion

    public interface ITrackingManager : IDisposable
    {
        List<TrackingObject> GetTrackingObjectsIncludingBrowserEnvironments(DateTime? startDate, DateTime? endDate);
        List<TrackingObject> GetTrackingObjectsIncludingBrowserEnvironments(int startId, int endId);
        void CreateTrackingObjects(List<TrackingObject> trackingObject);
        void RemoveAll();
    }
}
