/*
 * Records object and collection change notifications as lists of objects, created lazily and
 * exposed through RecordedObjects. Events whose args are not ObjectChangedEventArgs, and actions
 * not handled below, are ignored.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using Cyravex.Collections.Specialized;
using Cyravex.ComponentModel;
using Cyravex.Graph;
using Cyravex.Transaction;

namespace Cyravex.FrameworkExtension.Graph
{
	public class XGraphRecordingStrategy : IRecordingStrategy<IEnumerable<object>>, IRecordedObjectsProvider<IEnumerable<object>>
	{
		#region FIELDS

		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		private IList<IEnumerable<object>> _recordedObjects;
	
		#endregion

		#region METHODS

		public void AddObject(object obj, object args)
		{
			var graph = obj as IXGraph;
			var arg = args as ObjectChangedEventArgs;
			if (null == arg)
				return;
			switch (arg.Action)
			{
				case ObjectChangedAction.Replaced:
					// A property replacement stores the sender together with its full change args.
					GetRecordedObjects().Add(new List<object> { obj, arg });
					break;
				case ObjectChangedAction.Added:
				case ObjectChangedAction.CollectionChanged:
					var notifyCollectionChangedEventArgs = arg.NotifyCollectionChangedEventArgs;
					var data = notifyCollectionChangedEventArgs.GetEventData();
					switch (data.Key)
					{
						case NotifyCollectionChangedAction.Replace:
							if (null != graph)
							{
								// Replacements on a graph keep only the graph and the action; on
								// other objects the collection args are kept as well.
								GetRecordedObjects().Add(new List<object>{ obj, data.Key });
							}
							else
							{
								GetRecordedObjects().Add(new List<object> { obj, notifyCollectionChangedEventArgs, data.Key });
							}
							break;
						case NotifyCollectionChangedAction.Add:
						case NotifyCollectionChangedAction.Remove:
							IList<IEnumerable<object>> history = GetRecordedObjects();
							List<object> argumentList;
							if (null == graph)
							{
								// For a non-graph sender the entry is sender, event value and
								// action; for a graph the sender is left out, giving just value
								// and action.
								argumentList = new List<object> {obj, data.Value, data.Key};
							}
							else
							{
								argumentList = new List<object> {data.Value, data.Key};
							}
							history.Add(argumentList);
							break;
					}
					break;
			}
		}

		public void Clear()
		{
			GetRecordedObjects().Clear();
		}

		private IList<IEnumerable<object>> GetRecordedObjects()
		{
			// The list is created on first use, so Clear and RecordedObjects also work before
			// anything has been recorded.
			return _recordedObjects ?? (_recordedObjects = new List<IEnumerable<object>>());
		}

		#endregion


		#region INTERFACE IRecordedObjectsProvider<out IEnumerable<object>>

		public IEnumerable<IEnumerable<object>> RecordedObjects
		{
			get { return GetRecordedObjects(); }
		}

		#endregion
	}
}
