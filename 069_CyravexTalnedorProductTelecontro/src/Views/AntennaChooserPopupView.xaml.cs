/*
 * Code-behind for a popup control whose content is defined entirely in its XAML.
 */
using Cyravex.Windows.Controls.Popup;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Views
{
	public partial class AntennaChooserPopupView : PopupControl
	{
		#region C´tor

		public AntennaChooserPopupView()
		{
			// Loads the XAML-declared content; without this call the popup would be empty.
			InitializeComponent();
		}

		#endregion
	}
}
