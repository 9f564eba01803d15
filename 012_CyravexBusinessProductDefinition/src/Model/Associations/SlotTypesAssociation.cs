/*
 * Defines a sortable association carrying a name, a line geometry string and a position and size
 * given as X, Y, Width and Height. All values are persisted plain auto-properties that bypass
 * SetPropertyValue.
 */
namespace Cyravex.Business.ProductDefinition.Model.Associations
{
    using System;
    using System.Runtime.Serialization;
    
    [Serializable]
    #pragma warning disable
    public class SlotTypesAssociation : IdentifiableAssociation, ISorting
    {
        /// <summary>
        /// Sets the inherited Name along with Sorting and LineGeometry. Position and size stay 0
        /// until assigned.
        /// </summary>
        public SlotTypesAssociation(String name, Int32 sorting, String lineGeometry)
        {
            this.Name       = name;
            this.Sorting    = sorting;
            this.LineGeometry = lineGeometry;
        }

        public SlotTypesAssociation(String typeName, Boolean initializeId)
            : base(typeName, initializeId)
        {
        }

        protected SlotTypesAssociation(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #region Properties

        #region Height

        [Persistent]
        public Int32 Height { get; set; }

        #endregion Height

        #region LineGeometry

        /// <summary>
        /// Kept as an uninterpreted string; nothing here parses it or relates it to the X, Y, Width
        /// and Height values.
        /// </summary>
        [Persistent]
        public String LineGeometry { get; set; }

        #endregion LineGeometry

        #region Sorting

        [Persistent]
        public Int32 Sorting { get; set; }

        #endregion Sorting

        #region Width

        [Persistent]
        public Int32 Width { get; set; }

        #endregion Width

        #region X

        /// <summary>
        /// X, Y, Width and Height have no range checks, so negative or zero sizes are accepted as
        /// given.
        /// </summary>
        [Persistent]
        public Int32 X { get; set; }

        #endregion X

        #region Y

        [Persistent]
        public Int32 Y { get; set; }

        #endregion Y

        #endregion Properties
    }
}
