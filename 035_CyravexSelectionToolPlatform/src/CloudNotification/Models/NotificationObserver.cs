using System;
using Newtonsoft.Json.Linq;

namespace Cyravex.SelectionTool.Platform.CloudNotification.Models
{
    /// <summary>
    /// One subscription: pushes of its type that pass the filter reach the action.
    /// </summary>
    public class NotificationObserver<TPush> : INotificationObserver where TPush : Push
    {
        /// <summary>
        /// The JSON key naming the type of a push.
        /// </summary>
        public const string TypeKey = "PushType";

        private Func<TPush, bool> _filter;
        private Action<TPush> _notifyAction;

        public NotificationObserver(Action<TPush> notifyAction, Func<TPush, bool> filter)
        {
            _notifyAction = notifyAction;
            _filter = filter;
        }

        public bool HasNotifyAction(object notifyAction)
        {
            return Equals(_notifyAction, notifyAction);
        }

        public void Notify(JObject pushObject)
        {
            if (_notifyAction == null || (string)pushObject[TypeKey] != typeof(TPush).Name)
            {
                return;
            }

            var push = pushObject.ToObject<TPush>();
            if (_filter == null || _filter(push))
            {
                _notifyAction(push);
            }
        }

        public void Dispose()
        {
            _notifyAction = null;
            _filter = null;
        }
    }
}
