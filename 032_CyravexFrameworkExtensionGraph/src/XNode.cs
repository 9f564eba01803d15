/*
 * Graph node that keeps a list of attached edges and turns changes to that list, or to the edges
 * themselves, into ObjectChanged notifications of the node. AddEdge checks that the node is an end
 * of each edge, while UncheckedAddEdge and Update do not; RemoveEdge, Clear and Dispose take edges
 * out and unhook their handlers. After deserialization the handlers are attached again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;

using Cyravex.ComponentModel;
using Cyravex.Graph;

namespace Cyravex.FrameworkExtension.Graph
{
  [Serializable, DebuggerDisplay("Id={Id}, Name={Name}, Type={Type}")]
  public class XNode : GraphElement, IXNode
  {

    #region constants

    public struct PropertyNames
    {
      public const string InternalEdges = "InternalEdges";
    }

    #endregion

    #region constructors
    public XNode() { }
    public XNode(bool initializeId) : base(initializeId) { }
    #endregion 
 
    #region serialization

    protected XNode(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
    {
      // Reads the field directly, bypassing the InternalEdges getter, so no CollectionChanged
      // handler is attached here; the OnDeserialized method below does that.
      _edges = (ObservableCollection<IXEdge>) info.GetValue("InternalEdges", typeof (ObservableCollection<IXEdge>));
    }

    [OnDeserialized]
    private void AttachEdgeHandlersAfterDeserialization(StreamingContext context)
    {
      if (null == _edges)
      {
        return;
      }
      _edges.CollectionChanged += OnEdgesCollectionChanged;
      foreach (var edge in _edges)
      {
        edge.ObjectChanged += OnEdgeObjectChanged;
      }
    }
    
    #endregion

    #region properties

    private ObservableCollection<IXEdge> _edges;
    /// <summary>
    /// Creates the collection on first use and hooks its CollectionChanged handler once, at
    /// creation.
    /// </summary>
    protected IList<IXEdge> InternalEdges { 
      get
      {
        if(null == _edges)
        {
          _edges = new ObservableCollection<IXEdge>();
          _edges.CollectionChanged += OnEdgesCollectionChanged;
        }
        return _edges;
      }
    }

    protected bool IsDisposing { get; set; }
    
    #endregion
    
    #region methods

    protected void FireObjectChanged(object sender, ObjectChangedEventArgs args)
    {
    }

    protected override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
      info.AddValue("InternalEdges", _edges);
    }


    private void OnEdgeObjectChanged(object sender, ObjectChangedEventArgs args)
    {
      if (IsDisposing)
      {
        return;
      }
      ObjectChangedAction action = args.Action;
      // Only update and property-change actions are forwarded, re-raised as a change of this node
      // that carries the edge.
      if (action == ObjectChangedAction.Update || action == ObjectChangedAction.PropertyChanged)
      {
        this.OnObjectChanged(this, new ObjectChangedEventArgs(sender, args.PropertyChangedEventArgs));
      }
    }

    private void OnEdgesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      if (IsDisposing)
      {
        return;
      }
      this.OnObjectChanged(this, new ObjectChangedEventArgs(this, Edges, e));
    }

    #endregion

    #region IXNode implementation

    public bool AddEdge(params IXEdge[] edges)
    {
      if (edges == null)
      {
        throw new ArgumentException("edges");
      }
      var success = false;
      // Except skips edges already held and repeats within the call, so AddEdge(e, e) with a new e
      // adds it once and returns true, and a call whose edges are all present returns false. An
      // invalid edge throws, but edges accepted before it stay added.
      foreach(var edge in edges.Except(InternalEdges))
      {
        if(edge.Source == null || edge.Target == null)
        {
          throw new XNodeException("invalid edge");
        }
        if(edge.Source.Equals(this) == false && edge.Target.Equals(this) == false)
        {
          throw new XNodeException("invalid edge");
        }
        InternalEdges.Add(edge);
        edge.ObjectChanged += OnEdgeObjectChanged;
        success = true;
      }
      return success;
    }

    /// <summary>
    /// Adds without endpoint or duplicate checks; the caller must make sure the edge is not already
    /// held.
    /// </summary>
    public void UncheckedAddEdge(IXEdge edge)
    {
      InternalEdges.Add(edge);
      edge.ObjectChanged += OnEdgeObjectChanged;
    }

    public void Clear()
    {
      RemoveEdge(AggregationType.All, Edges.ToArray());
    }

    public override object Clone()
    {
      // The clone receives this node's edge instances through its own AddEdge, so they pass its
      // endpoint checks against the clone.
      var clone = (IXNode)base.Clone();

      // set all attributes
      CopyPropertiesTo(clone);

      // add all edges
      clone.AddEdge(Edges.ToArray());

      return clone;
    }

    public void Dispose()
    {
      // Set before Clear so both handlers drop the removal notifications.
      IsDisposing = true;
      Clear();

      base.Dispose();
    }

    public IEnumerable<IXEdge> Edges
    {
      get { return InternalEdges; }
    }

    public IEnumerable<IXEdge> GetIncomingEdges(AggregationType aggregation = AggregationType.None)
    {
      // An edge whose Source and Target are both this node appears here and in GetOutgoingEdges.
      foreach(var e in Edges)
      {
        if(e.IsOfAggregation(aggregation) && e.Target.Equals(this))
        {
          yield return e;
        }
      }
    }

    public IEnumerable<IXEdge> GetOutgoingEdges(AggregationType aggregation = AggregationType.None)
    {
      foreach (var e in Edges)
      {
        if (e.IsOfAggregation(aggregation) && e.Source.Equals(this))
        {
          yield return e;
        }
      }
    }

    public bool RemoveEdge(AggregationType aggregation = AggregationType.None, params IXEdge[] edges)
    {
      if (edges == null) {
        throw new ArgumentException("edges");
      }
      bool success = true;
      foreach (var edge in edges.ToList())
      {
        // A non-matching edge is skipped and keeps the previous success value. Removal stops at
        // the first edge not held: with All and [e1, missing, e2], e1 is removed, e2 stays, and
        // false is returned. An empty array returns true.
        if (aggregation == AggregationType.All || aggregation == AggregationType.NotSet || aggregation == edge.Aggregation)
        {
          success = InternalEdges.Remove(edge);
          if (success)
          {
            edge.ObjectChanged -= OnEdgeObjectChanged;
          }
        }
        if (!success)
        {
          break;
        }
      }
      return success;
    }
    
    public void Update(object obj)
    {
      var node = obj as XNode;
      if (null == node)
      {
        throw new ArgumentException("obj is not of type Node");
      }

      // Edges of the other node not held here are added unchecked, so their endpoints need not
      // include this node.
      foreach (var edge in node.Edges)
      {
        if (!this.InternalEdges.Contains(edge))
        {
          UncheckedAddEdge(edge);
        }
      }

      base.Update(obj);
    }

    #endregion
  }
}
