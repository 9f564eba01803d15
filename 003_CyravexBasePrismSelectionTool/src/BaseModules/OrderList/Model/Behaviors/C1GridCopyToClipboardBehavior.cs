/*
 * Declares a class with no members. Copying grid cells to the clipboard is handled in
 * C1GridViewColumnSortedBehavior.
 */
using System.Windows;
using C1.WPF.DataGrid;
using Cyravex.Collections;
using Cyravex.Data;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Clipboard;
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Model.Behaviors
{
    public class C1GridCopyToClipboardBehavior
    {
    }
}
