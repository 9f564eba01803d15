/*
 * Defines a named, sortable slot type input element with a flag for whether it shows in the
 * editor. Both properties are plain auto-properties, so assigning them does not go through
 * SetPropertyValue.
 */
namespace Cyravex.Business.ProductDefinition.Model.AccessoryMatrix
{
    using System;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using Cyravex.Business.ProductDefinition.Model.BaseObjects;
    
    [DebuggerDisplay("Name: {Name}, Sorting: {Sorting}")]
    public class SlotType : InputElement, ISorting
    {
        /// <summary>
        /// Only this constructor assigns Sorting. The typed constructor leaves it at 0.
        /// </summary>
        public SlotType(String name, Int32 sorting) 
            : base(name)
        {
            this.Sorting = sorting;
        }

        public SlotType(String name, String typeName, Boolean initializeId) 
            : base(name, typeName, initializeId)
        {
        }

        protected SlotType(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #region Properties

        #region Sorting

        [Persistent]
        public Int32 Sorting { get; set; }

        #endregion Sorting

        #region VisibleInEditor

        /// <summary>
        /// Defaults to false, because no constructor sets it.
        /// </summary>
        [Persistent]
        public Boolean VisibleInEditor { get; set; }

        #endregion VisibleInEditor

        #endregion Properties
    }
}
