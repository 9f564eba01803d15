using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Popups
{
	public partial class FilterPopupView : PopupControl
	{
		/// <summary>
		/// Shows the filter presenter of the wrapper in a popup.
		/// </summary>
		public FilterPopupView()
		{
			InitializeComponent();
		}
	}
}
