using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Views.Import.Popups
{
	/// <summary>
	/// Tells that the chosen AML file holds no project that could be imported; its view model holds nothing to show.
	/// </summary>
	public partial class LoadFileErrorPopupView : PopupControl
	{
		public LoadFileErrorPopupView()
		{
			InitializeComponent();
		}
	}
}
