using System.Windows.Controls;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.ImportConfigurator.Views
{
	/// <summary>
	/// The accessory page: for each imported device family whether it gets accessories, and which.
	/// </summary>
	public partial class AccessoryPageView : UserControl
	{
		public AccessoryPageView()
		{
			InitializeComponent();
		}
	}
}
