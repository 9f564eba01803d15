using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.SelectionTool.Product.ProductSearch.Views.Popup
{
	/// <summary>
	/// Modal popup of one search hit; its content comes from InfoPopupViewModel.
	/// </summary>
	public partial class InfoPopupView : PopupControl
	{
		public InfoPopupView()
		{
			InitializeComponent();
		}
	}
}
