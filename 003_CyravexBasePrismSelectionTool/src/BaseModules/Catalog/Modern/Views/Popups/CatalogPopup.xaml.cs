using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Popups
{
	public partial class CatalogPopup : PopupControl
	{
		/// <summary>
		/// Shows the catalog presenter of the wrapper in a popup.
		/// </summary>
		public CatalogPopup()
		{
			InitializeComponent();
		}
	}
}
