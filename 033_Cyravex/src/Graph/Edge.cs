using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Cyravex.ComponentModel;

namespace Cyravex.Graph
{
	/// <summary>
	/// Defines an undirected graph edge. 
	/// </summary>
	[Serializable]
	[DebuggerDisplay("Type={Type}, Source(Id={Source.Id}, Name={Source.Name}, Type={Source.Type}), Target(Id={Target.Id}, Name={Target.Name}, Type={Target.Type})")]
	public class Edge : Edge<INode>, IEdge
	{
		#region Ctor
		/// <summary>
		/// Initializes a new <see cref="Edge"/> instance.
		/// </summary>
		public Edge()
		{
		}

		/// <summary>
		/// Initializes a new <see cref="Edge"/> instance.
		/// </summary>
		/// <param name="initializeId">If <c>true</c>, the id is new generated.</param>
		public Edge(bool initializeId)
			: base(initializeId)
		{
		}

		/// <summary>
		/// Initializes a new <see cref="Edge"/> instance from a <see cref="SerializationInfo"/> 
		/// and <see cref="StreamingContext"/> serialization context.
		/// </summary>
		/// <param name="info">
		/// The <see cref="SerializationInfo"/> with the information required 
		/// to serialize the <see cref="Edge"/> instance.</param>
		/// <param name="context">
		/// The <see cref="StreamingContext"/> containing the source of the serialized stream 
		/// associated with the <see cref="Edge"/> instance.</param>
		/// <exception cref="ArgumentNullException"><paramref name="info"/> is a null reference.</exception>
		protected Edge(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
		#endregion

		#region Overrides
		/// <summary>
		/// See base.
		/// </summary>
		public override Object Clone()
		{
			// Only the properties are copied; Source and Target are not set on the clone.
			Edge clone = new Edge();
			// copy properties into new edge...
			CopyPropertiesTo(clone);
			return clone;
		}

		/// <summary>
		/// See base.
		/// </summary>
		public void Update(Object obj)
		{
			IEdge edge = obj as IEdge;
			if (edge == null)
				throw new ArgumentException("obj is not of type Edge");

			// The base update runs first, then the endpoints are copied from the other edge,
			// firing their own notifications if enabled.
			base.Update(obj);

			Source = edge.Source;
			Target = edge.Target;
		}
		#endregion
	}


	/// <summary>
	/// Defines a directed graph edge.
	/// </summary>
	/// <typeparam name="TNode">An <see cref="INode"/> based type.</typeparam>
	[Serializable]
	[DebuggerDisplay("Type={Type}, Source(Id={Source.Id}, Name={Source.Name}, Type={Source.Type}), Target(Id={Target.Id}, Name={Target.Name}, Type={Target.Type})")]
	public abstract class Edge<TNode> : GraphElement, IEdge<TNode>
		where TNode : INode
	{
		#region Constants
		/// <summary>
		/// Defines possible string values for properties.
		/// </summary>
		public struct PropertyValues
		{
			public struct Aggregation
			{
				public const string Composite = "Composite";
				public const string Shared = "Shared";

				public static IEnumerable<string> GetAll()
				{
					yield return Composite;
					yield return Shared;
				}
			}

		}

		/// <summary>
		/// Defines names of common properties.
		/// </summary>
		public struct PropertyNames
		{
			public const string Aggregation = "Aggregation";
			public const string Source = "Source";
			public const string Target = "Target";
		}
		#endregion

		#region Member Fields
		private TNode _source;
		private TNode _target;
		private AggregationType _aggregation;
		#endregion

		#region Ctors
		/// <summary>
		/// Initializes a new <see cref="Edge{TNode}"/> instance.
		/// </summary>
		public Edge()
		{
		}

		/// <summary>
		/// Initializes a new <see cref="Edge{TNode}"/> instance without or with unique id.
		/// </summary>
		/// <param name="initializeId">If <c>true</c> a unique id will be created, otherwise <c>Id</c> is <c>null</c>.</param>
		public Edge(bool initializeId)
			: base(initializeId)
		{
		}

		/// <summary>
		/// Initializes a new <see cref="Edge{TNode}"/> instance from a <see cref="SerializationInfo"/> 
		/// and <see cref="StreamingContext"/> serialization context.
		/// </summary>
		/// <param name="info">
		/// The <see cref="SerializationInfo"/> with the information required 
		/// to serialize the <see cref="Edge{TNode}"/> instance.</param>
		/// <param name="context">
		/// The <see cref="StreamingContext"/> containing the source of the serialized stream 
		/// associated with the <see cref="Edge{TNode}"/> instance.</param>
		/// <exception cref="ArgumentNullException"><paramref name="info"/> is a null reference.</exception>
		protected Edge(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			Type nodeType = typeof(TNode);
			// Source and Target are restored through their setters, so a change notification is
			// raised here whenever NotificationEnabled is already true at this point.
			Source = (TNode)info.GetValue(PropertyNames.Source, nodeType);
			Target = (TNode)info.GetValue(PropertyNames.Target, nodeType);
		}

		#endregion

		#region IEdge members.
		/// <summary>
		/// Gets the classification of the aggregation.
		/// </summary>
		[Persistent()]
		public AggregationType Aggregation
		{
			get { return _aggregation; }
			set
			{
				// The previous value is captured before assignment so listeners receive both old
				// and new values.
				AggregationType previous = _aggregation;
				_aggregation = value;
				if (NotificationEnabled)
					this.NotifyPropertyChanged(() => Aggregation, previous);
			}
		}
		#endregion

		#region IXmlSerializable
		/// <summary>
		/// See base.
		/// </summary>
		protected override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			base.GetObjectData(info, context);

			// cannot use field names directly since they will break on refactoring...
			info.AddValue(PropertyNames.Source, Source);
			// Endpoints are stored under the property name constants, which the deserializing
			// constructor reads back with the same keys.
			info.AddValue(PropertyNames.Target, Target);
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Checks whether the given aggregation applies this edge aggregation.
		/// </summary>
		/// <param name="aggregation">An aggregation.</param>
		/// <returns>
		/// <c>True</c> if the given aggregation applies the edge aggregation, otherwise <c>false</c>.
		/// </returns>
		public bool IsOfAggregation(AggregationType aggregation)
		{
			// All matches any edge. None matches only an unaggregated edge, and Shared matches
			// only Shared, Container only Container; Composite, the default kind, matches Composite and unaggregated edges;
			// Association matches every edge, each kind of aggregation being an association.
			if (AggregationType.All == aggregation)
				return true;
			if ((aggregation == AggregationType.None) && (Aggregation == AggregationType.None))
				return true;
			if ((AggregationType.Shared == aggregation) && (AggregationType.Shared == Aggregation))
				return true;
			if ((AggregationType.Container == aggregation) && (AggregationType.Container == Aggregation))
				return true;
			if (AggregationType.Association == aggregation)
				return true;
			if ((AggregationType.Composite == aggregation) && (AggregationType.Composite == Aggregation || AggregationType.None == Aggregation))
				return true;
			// Any, UnDirected, NotSet, Recursive and REFERENCE match every edge, as All does. Hard matches only Hard;
			// Source matches Hard and Shared; Strict matches only Composite. Parent, Target, SingularComposition,
			// Structure, Direct and Design match as Composite does, ContainedBy also Container. Aggregation and
			// Aggregates match every edge but a plain Association; Other and Dynamic every edge but a composition.
			if ((AggregationType.Any == aggregation) || (AggregationType.UnDirected == aggregation) || (AggregationType.NotSet == aggregation)
				|| (AggregationType.Recursive == aggregation) || (AggregationType.REFERENCE == aggregation))
				return true;
			if ((AggregationType.Hard == aggregation || AggregationType.Source == aggregation) && (AggregationType.Hard == Aggregation))
				return true;
			if ((AggregationType.Source == aggregation) && (AggregationType.Shared == Aggregation))
				return true;
			if ((AggregationType.Strict == aggregation) && (AggregationType.Composite == Aggregation))
				return true;
			if ((AggregationType.Parent == aggregation || AggregationType.Target == aggregation || AggregationType.SingularComposition == aggregation
				|| AggregationType.Structure == aggregation || AggregationType.Direct == aggregation || AggregationType.Design == aggregation
				|| AggregationType.ContainedBy == aggregation) && (AggregationType.Composite == Aggregation || AggregationType.None == Aggregation))
				return true;
			if ((AggregationType.ContainedBy == aggregation) && (AggregationType.Container == Aggregation))
				return true;
			if ((AggregationType.Aggregation == aggregation || AggregationType.Aggregates == aggregation) && (AggregationType.Association != Aggregation))
				return true;
			if ((AggregationType.Other == aggregation || AggregationType.Dynamic == aggregation)
				&& (AggregationType.Composite != Aggregation) && (AggregationType.None != Aggregation))
				return true;

			return false;
		}
		#endregion
		/// <summary>
		/// Called when the properties collection has changed.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The events arguments.</param>
		protected override void OnPropertiesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			ObjectChangedEventArgs changedArgs = new ObjectChangedEventArgs(this, sender, e);

			// For Add, Replace and similar actions the first new item is inspected; a Remove
			// carries no new items, so it is passed through unchanged.
			if (NotifyCollectionChangedAction.Remove != e.Action)
			{
				// A default pair has a null key, so an item that is not a string/object pair never
				// matches Source or Target.
				KeyValuePair<string, object> newValueKeyValuePair = new KeyValuePair<string, object>();
				if (e.NewItems[0] is KeyValuePair<string, object>)
				{
					newValueKeyValuePair = (KeyValuePair<string, object>)e.NewItems[0];
				}

				// Setting the Source or Target key through the property collection is reported as
				// an ObjectChanged action, since it alters what the edge connects.
				if (PropertyNames.Source == newValueKeyValuePair.Key || PropertyNames.Target == newValueKeyValuePair.Key)
				{
					changedArgs.Action = ObjectChangedAction.ObjectChanged;
				}
			}

			OnObjectChanged(this, changedArgs);
		}

		#region IEdge Memebers

		/// <summary>
		/// Gets or sets the source node.
		/// </summary>
		[Persistent("Id")]
		public TNode Source
		{
			get { return _source; }
			set
			{
				TNode previous = _source;
				_source = value;
				if (NotificationEnabled)
					this.NotifyPropertyChanged(() => Source, previous);
			}
		}

		/// <summary>
		/// Gets or sets the target node.
		/// </summary>
		[Persistent("Id")]
		public TNode Target
		{
			get { return _target; }
			set
			{
				TNode previous = _target;
				_target = value;
				if (NotificationEnabled)
					this.NotifyPropertyChanged(() => Target, previous);
			}
		}

		/// <summary>
		/// Gets the source and target nodes of this edge.
		/// </summary>
		public IEnumerable<TNode> Nodes
		{
			get
			{
				// Source always comes first and Target second, even when either is null.
				yield return Source;
				yield return Target;
			}
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Cleans up used resources.
		/// </summary>
		public void Dispose()
		{
			// The collection is cleared before the handler is detached, so listeners still receive
			// the change notification for the clear.
			Properties.Clear();
			Properties.CollectionChanged -= OnPropertiesCollectionChanged;
		}
		#endregion  
	}
}
