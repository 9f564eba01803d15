/*
 * Defines a named, sortable group of articles within the graph. IsRoot decides whether the group
 * sits directly under a ProductDefinition by looking at the node on its first incoming composite
 * edge. Sorting is persisted and change-tracked through SetPropertyValue.
 */
namespace Cyravex.Business.ProductDefinition.Model.Article
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;
    using Cyravex.Business.ProductDefinition.Model.BaseObjects;
    using Cyravex.Graph;
    
    [Serializable]
    #pragma warning disable
    public class ArticleGroup : InputElement, ISorting
    {
        public ArticleGroup(String name) 
            : base(name)
        {
        }

        public ArticleGroup(String name, String typeName, Boolean initializeId)
            : base(name, typeName, initializeId)
        {
        }

        protected ArticleGroup(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #region Properties

        #region IsRoot

        public Boolean IsRoot
        {
            // Takes the first incoming composite edge and the first node on it. If the group has
            // no incoming composite edge, First() throws InvalidOperationException instead of
            // returning false.
            get { return this.GetIncomingEdges(AggregationType.Composite).First().Nodes.First() is ProductDefinition; }
        }

        #endregion IsRoot

        #region Sorting

        [Persistent]
        public Int32 Sorting
        {
            get { return this._sorting; }
            set { this.SetPropertyValue(() => this.Sorting, value, ref this._sorting); }
        } private Int32 _sorting;

        #endregion Sorting

        #endregion Properties
    }
}
