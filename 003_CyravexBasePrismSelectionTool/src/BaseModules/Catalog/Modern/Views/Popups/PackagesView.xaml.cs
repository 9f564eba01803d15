/*
 * Code-behind for the packages popup, a PopupControl whose constructor only builds its XAML
 * content.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Controls;
using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Popups
{
	public partial class PackagesView : PopupControl
	{
		public PackagesView()
		{
			InitializeComponent();
		}
	}
}
