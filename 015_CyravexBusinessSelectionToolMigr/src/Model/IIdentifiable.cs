/*
 * Combines an Ids-keyed identity with change notification and disposal, adding a text id, involved
 * objects and a RaiseEvents flag.
 */
using System;
using System.Collections.Generic;
using Cyravex.ComponentModel;

namespace Cyravex.Business.SelectionTool.Migration.Model
{
    public interface IIdentifiable : IIdentifiable<Ids>, INotifyObjectChanged, IDisposable
    {
        string TextId { get; }
        IEnumerable<object> InvolvedObjects { get; set; }
        bool RaiseEvents { get; set; }
    }
}
