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
       None,
       /// <summary>
       /// Software to hardware connection: each selected entry carries a quantity.
       /// </summary>
       SHC_WithQuantity,
       /// <summary>
       /// Software to hardware connection: the quantity is optional and the base article is kept.
       /// </summary>
       SHC_QuantityOptionalWithBaseArticle
    }
}
