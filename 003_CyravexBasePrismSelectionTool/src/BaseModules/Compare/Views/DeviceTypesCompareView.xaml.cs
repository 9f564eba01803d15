/*
 * Code-behind for the device-type comparison view; its constructor only loads the XAML-defined
 * content through InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Views
{
	/// <summary>
	/// Interaction logic for DeviceTypesCompareView.xaml
	/// </summary>
	public partial class DeviceTypesCompareView
	{
		public DeviceTypesCompareView()
		{
			this.InitializeComponent();
		}
	}
}
