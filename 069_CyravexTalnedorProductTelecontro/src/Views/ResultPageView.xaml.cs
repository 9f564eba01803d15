using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Views
{
	/// <summary>
	/// The result: the calculated articles of each device, errors and warnings, and the devices created in a new project.
	/// </summary>
	public partial class ResultPageView : UserControl
	{
		public ResultPageView()
		{
			InitializeComponent();
		}
	}
}
