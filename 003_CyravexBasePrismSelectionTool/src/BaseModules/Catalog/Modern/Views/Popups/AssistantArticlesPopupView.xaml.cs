using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Popups
{
	public partial class AssistantArticlesPopupView : PopupControl
	{
		/// <summary>
		/// Lists the articles the assistant found.
		/// </summary>
		public AssistantArticlesPopupView()
		{
			InitializeComponent();
		}
	}
}
