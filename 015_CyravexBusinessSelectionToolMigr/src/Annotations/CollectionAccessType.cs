using System;

namespace Cyravex.Business.SelectionTool.Migration.Annotations
{
    /// <summary>
    /// Flags for how a method touches a collection; values combine bitwise.
    /// </summary>
    [Flags]
    public enum CollectionAccessType
    {
        /// <summary>
        /// Method does not use or modifies content of the collection.
        /// </summary>
        None = 0,

        /// <summary>
        /// Method only reads content of the collection but does not modify it.
        /// </summary>
        Read = 1,

        /// <summary>
        /// Method can change content of the collection but does not add new elements.
        /// </summary>
        ModifyExistingContent = 2,
        
        /// <summary>
        /// Method can add new elements to the collection.
        /// </summary>
        UpdatedContent = ModifyExistingContent | 4
    }
}
