/*
 * Keeps a selection type id for an abstract serializable Identifiable node, storing it in the
 * inherited Properties bag under the key in PropertyNames rather than in a field. Subclasses pass
 * the id through the constructor.
 */
namespace Cyravex.Business.SelectionTool.Model
{
    using System;
    using System.Runtime.Serialization;

    using Collections.Generic;
    using Collections.ObjectModel;

    /// <summary>
    /// description for .NET SelectionNode of Cyravex.Business.SelectionTool.Model
    /// </summary>
    [Serializable]
    public abstract class SelectionNode : Identifiable
    {
        #region Constructors and Destructors

        protected SelectionNode(string selectionTypeId)
        {
            this.SelectionTypeId = selectionTypeId;
        }

        /// <summary>
        /// Sets nothing itself, so SelectionTypeId comes back only through whatever the base
        /// restores into Properties.
        /// </summary>
        protected SelectionNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion

        #region Public Properties

        public string SelectionTypeId
        {
            get
            {
                // The "as string" cast gives null for any stored value that is not a string.
                return this.Properties.GetKeyValue(PropertyNames.SelectionTypeId) as string;
            }

            set
            {
                this.Properties.SetKeyValue(PropertyNames.SelectionTypeId, value);
            }
        }

        #endregion

        public struct PropertyNames
        {
            #region Static Fields

            /// <summary>
            /// The getter and setter both read this key, so changing it changes where the value is
            /// stored.
            /// </summary>
            public const string SelectionTypeId = "SelectionTypeId";

            #endregion
        }
    }
}
