namespace Cyravex.Business.SelectionTool.Model
{
    using System;
    using System.Runtime.Serialization;
    using Cyravex.Collections.Generic;

    /// <summary>
    /// Instances of this class represent SelectionTypes of the type Selection-Group.
    /// </summary>
    [Serializable]
    public class SelectionGroup : SelectionNode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectionGroup"/> class.
        /// </summary>
        /// <param name="selectionTypeId">The selection type id string from the database</param>
        /// <param name="selectionGroupType">Type of the selection group.</param>
        /// <param name="visibility">The selection group's visibility.</param>
        public SelectionGroup(string selectionTypeId, string selectionGroupType, string visibility) : base(selectionTypeId)
        {
            // The visibility is stored as given; no check ties it to the VisibilityTypes values.
            this.Type = "SelectionGroup";
            this.SelectionGroupType = selectionGroupType;
            this.Visibility = visibility;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectionGroup"/> class.
        /// </summary>
        /// <param name="selectionTypeId">The selection type id string from the database</param>
        /// <param name="selectionGroupType">Type of the selection group.</param>
        public SelectionGroup(string selectionTypeId, string selectionGroupType)
            : base(selectionTypeId)
        {
            this.Type = "SelectionGroup";
            this.SelectionGroupType = selectionGroupType;
            // Equal to VisibilityTypes.Visible, written as a literal; the two must stay in step.
            this.Visibility = "Visible";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectionGroup"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected SelectionGroup(SerializationInfo info,
                         StreamingContext context)
            : base(info, context)
        {
            // The type is reassigned after deserialization, so a restored group is always tagged
            // "SelectionGroup".
            this.Type = "SelectionGroup";
        }
        #region PropertyNames

        /// <summary>
        /// Strings constants for type save naming.
        /// </summary>
        public struct PropertyNames
        {
            /// <summary>
            /// Property: <see cref="SelectionGroup.SelectionGroupType"/>
            /// </summary>
            public const string SelectionGroupType = "SelectionGroupType";

            /// <summary>
            /// Property: <see cref="SelectionGroup.Visibility"/>
            /// </summary>
            public const string Visibility = "Visibility";
        }

        /// <summary>
        /// Strings constants for type save naming.
        /// </summary>
        public struct SelectionGroupTypes
        {
            /// <summary>
            /// selection type "filter"
            /// </summary>
            public const string Filter = "Filter";
        }
        
        /// <summary>
        /// Strings constants for type save naming.
        /// </summary>
        public struct VisibilityTypes
        {
            /// <summary>
            /// visible
            /// </summary>
            public const string Visible = "Visible";

            /// <summary>
            /// unvisible
            /// </summary>
            public const string UnVisible = "UnVisible";
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the type of the selection group.
        /// </summary>
        /// <value>
        /// The type of the selection group.
        /// </value>
        public string SelectionGroupType
        {
            get
            {
                // All group state lives in the Properties store under these keys, not in fields.
                return this.Properties.GetKeyValue(PropertyNames.SelectionGroupType) as string;
            }

            set
            {
                this.Properties.SetKeyValue(PropertyNames.SelectionGroupType, value);
            }
        }

        /// <summary>
        /// Gets or sets the visibility.
        /// </summary>
        /// <value>
        /// The visibility.
        /// </value>
        public string Visibility
        {
            get
            {
                return this.Properties.GetKeyValue(PropertyNames.Visibility) as string;
            }

            set
            {
                // Accepts any string, including null; only "Visible" and "UnVisible" are named as
                // constants.
                this.Properties.SetKeyValue(PropertyNames.Visibility, value);
            }
        }
        #endregion
    }
}
