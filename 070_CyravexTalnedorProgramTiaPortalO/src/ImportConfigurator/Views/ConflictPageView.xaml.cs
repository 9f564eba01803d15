using System.Windows.Controls;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.ImportConfigurator.Views
{
	/// <summary>
	/// The conflict page: how devices whose names the project already holds are imported.
	/// </summary>
	public partial class ConflictPageView : UserControl
	{
		public ConflictPageView()
		{
			InitializeComponent();
		}
	}
}
