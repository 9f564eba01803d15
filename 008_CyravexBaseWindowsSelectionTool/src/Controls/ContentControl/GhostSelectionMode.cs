using System;

namespace Cyravex.Base.Windows.SelectionTool.Controls.ContentControl
{
    /// <summary>
    /// Selection behaviour of a selectable content control; None turns selection off.
    /// </summary>
    public enum GhostSelectionMode
    {
       Single,
       SingleExtended,
       Multiple,
       None
    }
}
