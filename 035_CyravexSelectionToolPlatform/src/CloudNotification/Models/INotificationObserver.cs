/*
 * Disposable observer that receives raw JObject pushes; HasNotifyAction lets callers find it by
 * its handler.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Cyravex.SelectionTool.Platform.CloudNotification.Models
{
    public interface INotificationObserver : IDisposable
    {
        bool HasNotifyAction(object notifyAction);

        void Notify(JObject pushObject);
    }
}
