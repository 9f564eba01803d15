/*
 * Collects property changes on product-definition graph objects as ChangeInfo entries in an
 * in-memory list, which callers read through RecordedObjects and empty with Clear. AddObject
 * accepts only input elements, identifiable associations or the graph itself. It drops changes
 * whose source is an IXGraph, and for the rest it stores the source, property name and old value,
 * with the new value left null.
 */
using System;
using System.Collections.Generic;
using Cyravex.Business.ProductDefinition.Model.Associations;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Transaction;
using Cyravex.ComponentModel;
using System.Diagnostics;
using Cyravex.Graph;

namespace Cyravex.Business.ProductDefinition.Model
{
    public class GraphRecordingStrategy : IRecordingStrategy<object>, IRecordedObjectsProvider<object>
    {
        #region IRecordedObjectsProvider<object> Members

        public IEnumerable<object> RecordedObjects
        {
            // Returns the list itself, so entries added later by AddObject appear in a sequence
            // obtained earlier.
            get { return _recordedObjects; }
        }

        #endregion

        #region IRecordingStrategy<object> Members

        public void AddObject(object obj, object args)
        {
            // Only the type of obj is checked; the recorded entry is built entirely from args.
            if (!(obj is InputElement)
                && !(obj is IdentifiableAssociation)
                && !(obj is IProductDefinitionGraph))
            {
                throw new ArgumentOutOfRangeException("obj");
            }

            // args is expected to be ObjectChangedEventArgs. Any other type leaves objectChangedArgs null and
            // throws NullReferenceException on the next line.
            var objectChangedArgs = args as ObjectChangedEventArgs;
            // Changes raised by the graph object itself are ignored without recording anything.
            if (objectChangedArgs.Source is IXGraph)
            {
                return;
            }

            // The source from the event arguments is recorded, not obj, and newValue is always
            // null here.
            var changeInfo = new ChangeInfo(objectChangedArgs.Source, objectChangedArgs.PropertyChangedEventArgs.PropertyName, objectChangedArgs.OldValue, null);

            _recordedObjects.Add(changeInfo);
        }

        public void Clear()
        {
            _recordedObjects.Clear();
        }

        #endregion

        private readonly IList<object /* ChangeInfo */> _recordedObjects = new List<object/* ChangeInfo */>();
    }

    [DebuggerDisplay("Name={ElementName}, ChangedProperty={ChangedProperty}, OldValue={OldValue}")]
    public class ChangeInfo
    {
        public ChangeInfo(object changedObject, string changedProperty, object oldValue, object newValue)
        {
            ChangedObject = changedObject;
            ChangedProperty = changedProperty;
            OldValue = oldValue;
            NewValue = newValue;

            // ElementName is copied once at construction, so a later rename does not update it,
            // and it stays null for sources that are not GraphElements.
            if (changedObject is GraphElement)
            {
                ElementName = (changedObject as GraphElement).Name;
            }
        }

        public string ElementName { get; set; }
        public object ChangedObject { get; set; }
        public string ChangedProperty { get; set; }
        public object OldValue { get; set; }
        public object NewValue { get; set; }
    }
}
