// WARNING: Don't modify! THis file is generated.
// $codegen at 2016-08-31 16:10:25Z

using System;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Graph;

namespace Cyravex.Business.ProductDefinition.Model.ConditionedActions
{
    /// <summary>Persistent Object for Template. This object is auto-generated; its relationships cannot be changed.</summary>
    [Serializable]
    public partial class ConditionedAction : global::Cyravex.Business.ProductDefinition.Model.BaseObjects.InputElement, ISorting
    {

        [PersistentAttribute]
        public bool DontExecute
        {
            get { return _dontExecute; }
            set
            {
                SetPropertyValue(() => DontExecute, value, ref _dontExecute);
            }
        }

        /// <summary>
        /// Overrides the inherited MappingMode only to attach PersistentAttribute. The getter and
        /// setter forward to the base, so storage and any logic stay in the base type.
        /// </summary>
        [PersistentAttribute]
        public override MappingMode MappingMode
        {
            get { return base.MappingMode; }
            set { base.MappingMode = value; }
        }

        [PersistentAttribute]
        public ConditionedActionType ConditionedActionType
        {
            get { return _conditionedActionType; }
            set
            {
                SetPropertyValue(() => ConditionedActionType, value, ref _conditionedActionType);
            }
        }

        /// <summary>
        /// Implements ISorting as a persisted int, written through SetPropertyValue like the other
        /// properties here.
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
        /// Only constructors that take a name or serialization data exist, so there is no
        /// parameterless way to build a conditioned action.
        /// </summary>
        public ConditionedAction(string name) : base(name) { }
        public ConditionedAction(string name, string typeName, bool initializeId) : base(name, typeName, initializeId) { }
        /// <summary>
        /// Serialization constructor that defers to the base type.
        /// </summary>
        protected ConditionedAction(SerializationInfo info, StreamingContext context) : base(info, context) { }

        #endregion

    }
}
