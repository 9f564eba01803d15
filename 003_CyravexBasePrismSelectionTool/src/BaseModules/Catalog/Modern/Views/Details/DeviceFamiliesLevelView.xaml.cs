/*
 * Code-behind for the device families level view; the constructor only builds the content its XAML
 * markup declares.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Details
{
	/// <summary>
	/// Interaction logic for DeviceFamiliesLevelView.xaml
	/// </summary>
	public partial class DeviceFamiliesLevelView : UserControl
	{
		public DeviceFamiliesLevelView()
		{
			InitializeComponent();
		}
	}
}
