/*
 * Builds a serializable tree of named nodes. Each node has an id, a type label that starts as
 * SimpleNode, a property dictionary and child nodes. Children are kept in a private list, which
 * Add extends at the front and the Children setter replaces.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;

namespace Cyravex.TstCloud.Business.Web.Models
{
    [DataContract]
    [DebuggerDisplay("Name={Name}, Type={Type}, Id={Id}")]
    public class WebSimpleNode
    {
        #region Members

        private List<WebSimpleNode> _children = new List<WebSimpleNode>();

        #endregion Members

        #region Constructors

        public WebSimpleNode()
        {
            Properties = new Dictionary<string, object>();
            NodeType = "SimpleNode";
        }

        #endregion Constructors

        #region Properties

        [DataMember(Name = "children")]
        public IEnumerable<WebSimpleNode> Children
        {
            get
            {
                // Returns the backing list itself, not a copy.
                return _children;
            }
            set
            {
                // Assigning copies the sequence into a new list and turns null into an empty list,
                // so Children is never null after a set.
                _children = value != null ? value.ToList() : new List<WebSimpleNode>();
            }
        }

        [DataMember(Name = "id")]
        public string Id
        {
            get;
            set;
        }

        [DataMember(Name = "name")]
        public string Name
        {
            get;
            set;
        }

        [DataMember(Name = "properties")]
        public IDictionary<string, object> Properties
        {
            get;
            set;
        }

        [DataMember(Name = "nodeType")]
        public string NodeType
        {
            get;
            set;
        }

        #endregion Properties

        #region Methods

        public void Add(WebSimpleNode child)
        {
            if (null == child)
            {
                throw new ArgumentNullException(nameof(child));
            }

            // Inserts at index 0, so the newest child comes first: adding A and then B gives B, A.
            _children.Insert(0, child);
        }

        #endregion Methods
    }
}
