/*
 * Code-behind for one slave row view; it only loads the markup defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;


namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Views
{
	/// <summary>
	/// Interaktionslogik für SlaveRowView.xaml
	/// </summary>
	public partial class SlaveRowView : UserControl
	{
		public SlaveRowView()
		{
			this.InitializeComponent();
		}
	}
}
