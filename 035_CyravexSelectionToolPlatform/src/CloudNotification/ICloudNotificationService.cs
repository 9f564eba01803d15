/*
 * Contract for publishing Push messages and registering typed handlers. It is disposable, and it
 * raises separate events for service errors and for connection loss.
 */
using System;
using Cyravex.SelectionTool.Platform.CloudNotification.Models;

namespace Cyravex.SelectionTool.Platform.CloudNotification
{
    public interface ICloudNotificationService : IDisposable
    {
        string GetConnectionId();

        void Publish(Push push);

        void Subscribe<TPush>(Action<TPush> notifyAction, Func<TPush, bool> filter = null) where TPush : Push;

        /// <summary>
        /// Removal takes only the handler delegate, without the filter given at subscription.
        /// </summary>
        void Unsubscribe<TPush>(Action<TPush> notifyAction) where TPush : Push;

        event Action<CloudNotificationServiceException> NotificationServiceError;

        event Action ConnectionError;
    }
}
