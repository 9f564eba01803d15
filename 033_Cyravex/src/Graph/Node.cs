/*
 * Represents a graph node that adds no data of its own to GraphElement. It supports serialization
 * through the protected constructor and narrows Update so that it accepts only other Node
 * instances.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Cyravex.Graph
{
  // ==================================================================================
  [Serializable]
  [DebuggerDisplay("Id={Id}, Name={Name}, Type={Type}")]
  public class Node : GraphElement, INode
  {
    #region Constructors
    // ----------------------------------------------------------------------------------
    public Node()
    {
    }

    // ----------------------------------------------------------------------------------
    protected Node(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
    #endregion  // Constructors



    #region Method
    // ----------------------------------------------------------------------------------
    public override void Update(object obj)
    {
      Node node = obj as Node;
      // Any object that is not a Node throws ArgumentException before anything is copied.
      if(null == node) throw new ArgumentException("obj is not of type Node");
      // The base copies Id, Name, Type and the dynamic entries.
      base.Update(node);
    }
    #endregion  // Methods
  }
}
