using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.SelectionTool.Platform.CloudNotification.Models;
using Newtonsoft.Json.Linq;

namespace Cyravex.SelectionTool.Platform.CloudNotification
{
    /// <summary>
    /// The push channel of this program: it keeps its observers and hands each push it receives,
    /// as JSON, to them. No server is reached, so the pushes it receives are those published to
    /// its own connection, or to none.
    /// </summary>
    public class CloudNotificationService : ICloudNotificationService
    {
        private readonly string _connectionId = Guid.NewGuid().ToString();
        private readonly List<INotificationObserver> _observers = new List<INotificationObserver>();

        public event Action<CloudNotificationServiceException> NotificationServiceError;

        public event Action ConnectionError;

        public string GetConnectionId()
        {
            return _connectionId;
        }

        /// <summary>
        /// An observer that fails is reported through NotificationServiceError; the others are
        /// still notified.
        /// </summary>
        public void Publish(Push push)
        {
            if (!string.IsNullOrEmpty(push.ReceiverId) && push.ReceiverId != _connectionId)
            {
                return;
            }

            var pushObject = JObject.FromObject(push);
            pushObject[NotificationObserver<Push>.TypeKey] = push.GetType().Name;
            foreach (var observer in _observers.ToList())
            {
                try
                {
                    observer.Notify(pushObject);
                }
                catch (Exception exception)
                {
                    NotificationServiceError?.Invoke(new CloudNotificationServiceException("push could not be delivered", exception));
                }
            }
        }

        public void Subscribe<TPush>(Action<TPush> notifyAction, Func<TPush, bool> filter = null) where TPush : Push
        {
            _observers.Add(new NotificationObserver<TPush>(notifyAction, filter));
        }

        public void Unsubscribe<TPush>(Action<TPush> notifyAction) where TPush : Push
        {
            foreach (var observer in _observers.Where(observer => observer.HasNotifyAction(notifyAction)).ToList())
            {
                observer.Dispose();
                _observers.Remove(observer);
            }
        }

        public void Dispose()
        {
            foreach (var observer in _observers)
            {
                observer.Dispose();
            }

            _observers.Clear();
        }
    }
}
