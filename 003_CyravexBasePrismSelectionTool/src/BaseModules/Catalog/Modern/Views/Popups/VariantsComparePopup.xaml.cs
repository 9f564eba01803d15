using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Popups
{
	public partial class VariantsComparePopup : PopupControl
	{
		/// <summary>
		/// Shows the version comparison table.
		/// </summary>
		public VariantsComparePopup()
		{
			InitializeComponent();
		}
	}
}
