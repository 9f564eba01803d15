// WARNING: Don't modify! THis file is generated.
// $codegen at 2016-08-31 16:10:25Z

using System;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using System.Linq;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Graph;

namespace Cyravex.Business.ProductDefinition.Model.ConditionedActions
{
    /// <summary>Persistent Object for Template. This object is auto-generated; its relationships cannot be changed.</summary>
    [Serializable]
    public partial class ConditionedActionGroup : global::Cyravex.Business.ProductDefinition.Model.BaseObjects.InputElement, ISorting
    {

        public bool IsRoot 
        {
            // Takes the first incoming edge with AggregationType.None and checks whether that
            // edge's first node is a ProductDefinition. At least one such edge holding a node must
            // exist, or First throws.
            get { return GetIncomingEdges(AggregationType.None).First().Nodes.First() is global::Cyravex.Business.ProductDefinition.Model.ProductDefinition; }
        }

        /// <summary>
        /// ISorting member, persisted through SetPropertyValue.
        /// </summary>
        [PersistentAttribute]
        public int Sorting
        {
            get { return _sorting; }
            set
            {
                SetPropertyValue(() => Sorting, value, ref _sorting);
            }
        }

        #region meta_business_inlines

        /// <summary>
        /// As with ConditionedAction, a group can be created only with a name or from serialization
        /// data.
        /// </summary>
        public ConditionedActionGroup(string name) : base(name) { }
        public ConditionedActionGroup(string name, string typeName, bool initializeId) : base(name, typeName, initializeId) { }
        protected ConditionedActionGroup(SerializationInfo info, StreamingContext context) : base(info, context) { }

        #endregion

    }
}
