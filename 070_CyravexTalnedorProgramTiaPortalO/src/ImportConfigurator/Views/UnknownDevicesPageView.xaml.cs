/*
 * Code-behind for the unknown-devices page view; its constructor only loads the XAML markup.
 */
using System.Windows.Controls;

using Cyravex.Windows.Extensions;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.ImportConfigurator.Views
{
	public partial class UnknownDevicesPageView : UserControl
	{
		public UnknownDevicesPageView()
		{
			InitializeComponent();
		}
	}
}
