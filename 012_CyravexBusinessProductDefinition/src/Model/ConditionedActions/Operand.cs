// WARNING: Don't modify! THis file is generated.
// $codegen at 2016-08-31 16:10:25Z

using System;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using System.Diagnostics;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.Associations;
using Cyravex.Graph;

namespace Cyravex.Business.ProductDefinition.Model.ConditionedActions
{
    /// <summary>Persistent Object for Template. This object is auto-generated; its relationships cannot be changed.</summary>
    [Serializable]
    [DebuggerDisplay("Type={Type}, Position={Position}, Key={Key}, ConstantValue={ConstantValue}, Source(Id={Source.Id}, Name={Source.Name}, Type={Source.Type}), Target(Id={Target.Id}, Name={Target.Name}, Type={Target.Type})")]
    public partial class Operand : global::Cyravex.Business.ProductDefinition.Model.Associations.CountAssociation, ISorting
    {

        [PersistentAttribute]
        public string ConstantValue
        {
            get { return _constantValue; }
            set
            {
                // The incoming value is passed through InternOrNull before it is stored or handed
                // to SetPropertyValue.
                var newValue = value.InternOrNull();
                // With notifications off, the normalised value goes straight into the field,
                // bypassing SetPropertyValue.
                if (NotificationEnabled) SetPropertyValue(() => ConstantValue, newValue, ref _constantValue);
                else _constantValue = newValue;
            }
        }

        [PersistentAttribute]
        public string Key
        {
            get { return _key; }
            set
            {
                // Same handling as ConstantValue: normalised by InternOrNull, then stored directly
                // or through SetPropertyValue depending on NotificationEnabled.
                var newValue = value.InternOrNull();
                if (NotificationEnabled) SetPropertyValue(() => Key, newValue, ref _key);
                else _key = newValue;
            }
        }

        [PersistentAttribute]
        public OperandPositions Position
        {
            get { return _position; }
            set
            {
                // Same notification bypass as ConstantValue and Key, without the InternOrNull
                // step, since the value is an enum.
                if (NotificationEnabled) SetPropertyValue(() => Position, value, ref _position);
                else _position = value;
            }
        }

        #region meta_business_inlines

        /// <summary>
        /// All constructors except the serialization one reach Initialize, so Position and
        /// composite aggregation are set whichever overload is used.
        /// </summary>
        public Operand(OperandPositions position)
        {
            this.Initialize(position);
        }

        public Operand(OperandPositions position, string typeName, bool initializeId)
            : base(typeName, initializeId)
        {
            this.Initialize(position);
        }

        /// <summary>
        /// Chains to the position-only constructor, then sets ConstantValue. InternOrNull is
        /// applied here and again inside the setter.
        /// </summary>
        public Operand(OperandPositions position, string constantValue)
            : this(position)
        {
            ConstantValue = constantValue.InternOrNull();
        }

        /// <summary>
        /// Skips Initialize, so neither Position nor Aggregation is assigned by this constructor.
        /// </summary>
        protected Operand(SerializationInfo info, StreamingContext context) : base(info, context) { }

        private void Initialize(OperandPositions position)
        {
            // Sets Position through its setter, so it follows the NotificationEnabled rule above.
            this.Position = position;
            // Assigned after the base constructor has run, so the operand's aggregation ends up
            // Composite.
            Aggregation = AggregationType.Composite;
        }

        #endregion

        /// <summary>
        /// Auto-property satisfying ISorting. Unlike the other persisted members here, it has no
        /// explicit backing field and bypasses SetPropertyValue entirely.
        /// </summary>
        [PersistentAttribute]
        public int Sorting {get;set;}

    }
}
