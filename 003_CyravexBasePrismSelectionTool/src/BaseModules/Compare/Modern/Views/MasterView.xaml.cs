using System.Windows.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern.Views
{
	/// <summary>
	/// Interaction logic for MasterView.xaml
	/// </summary>
	public partial class MasterView : UserControl
	{
		/// <summary>
		/// Ctor.
		/// </summary>
		public MasterView()
		{
			// Builds the controls declared in MasterView.xaml.
			InitializeComponent();
		}
	}
}
