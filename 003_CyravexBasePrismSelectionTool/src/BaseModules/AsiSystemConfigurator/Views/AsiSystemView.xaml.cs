/*
 * Code-behind for the ASI system view; it only loads the markup defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;


namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Views
{
	/// <summary>
	/// Interaktionslogik für AsiSystemView.xaml
	/// </summary>
	public partial class AsiSystemView : UserControl
	{
		public AsiSystemView()
		{
			this.InitializeComponent();
		}
	}
}
