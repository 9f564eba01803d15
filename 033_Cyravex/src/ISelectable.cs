using System;

namespace Cyravex
{
    /// <summary>
    /// Interface for objects that can be selected.
    /// </summary>
    public interface ISelectable
    {
        /// <summary>
        /// Event for selection change.
        /// </summary>
        event Action<ISelectable> Selected;

        /// <summary>
        /// Gets or sets a value indicating whether the object is
        /// currently selected.
        /// </summary>
        bool IsSelected { get; set; }
    }
}
