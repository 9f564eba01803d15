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
    public abstract partial class Expression : global::Cyravex.Business.ProductDefinition.Model.BaseObjects.InputElement, ISorting
    {

        /// <summary>
        /// Nullable, so null is a stored state distinct from every CompareOperators member. It is
        /// separate from the typed Operator that each subclass defines.
        /// </summary>
        [PersistentAttribute]
        public CompareOperators? Comparator
        {
            get { return _comparator; }
            set
            {
                SetPropertyValue(() => Comparator, value, ref _comparator);
            }
        }

        /// <summary>
        /// Persisted string key, stored as given. Unlike Operand.Key, it is not passed through
        /// InternOrNull.
        /// </summary>
        [PersistentAttribute]
        public string PropertyKey
        {
            get { return _propertyKey; }
            set
            {
                SetPropertyValue(() => PropertyKey, value, ref _propertyKey);
            }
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
        /// Constructors are protected because the type is abstract. Subclasses such as
        /// ConditionExpression and ActionExpression chain to them.
        /// </summary>
        protected Expression() { }
        protected Expression(string typeName, bool initializeId) : base(typeName, initializeId) { }
        protected Expression(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Each subclass returns its own typed Operator boxed as Enum, so shared code can read the
        /// operator without knowing the concrete expression type.
        /// </summary>
        public abstract Enum GetOperator();
        /// <summary>
        /// As ConditionExpression and ActionExpression show, subclasses accept only their own enum
        /// type and ignore anything else.
        /// </summary>
        public abstract void SetOperator(Enum enumerator);

        #endregion

    }
}
