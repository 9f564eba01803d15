// WARNING: Don't modify! THis file is generated.
// $codegen at 2016-08-31 16:10:25Z

using System;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.Associations;
using Cyravex.Graph;

namespace Cyravex.Business.ProductDefinition.Model.ConditionedActions
{
    /// <summary>Persistent Object for Template. This object is auto-generated; its relationships cannot be changed.</summary>
    [Serializable]
    public partial class ActionAssociation : global::Cyravex.Business.ProductDefinition.Model.Associations.IdentifiableAssociation
    {

        #region meta_business_inlines

        /// <summary>
        /// Adds no members to IdentifiableAssociation, so the type alone marks this association.
        /// The serialization constructor only forwards to the base.
        /// </summary>
        public ActionAssociation() { }
        public ActionAssociation(string typeName, bool initializeId) : base(typeName, initializeId) { }
        protected ActionAssociation(SerializationInfo info, StreamingContext context) : base(info, context) { }

        #endregion

    }
}
