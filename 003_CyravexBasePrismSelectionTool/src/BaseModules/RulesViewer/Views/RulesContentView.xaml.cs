/*
 * Code-behind whose constructor loads the view's XAML through InitializeComponent.
 */
using System.Windows.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer.Views
{
	public partial class RulesContentView 
	{
		public RulesContentView()
		{
			InitializeComponent();
		}
	}
}
