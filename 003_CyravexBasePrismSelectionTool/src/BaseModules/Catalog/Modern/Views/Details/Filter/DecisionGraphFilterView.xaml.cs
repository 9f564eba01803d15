/*
 * Code-behind for the decision graph filter view; the constructor only builds the content its XAML
 * markup declares.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Details.Filter
{
	/// <summary>
	/// Interaction logic for DecisionGraphFilterView.xaml
	/// </summary>
	public partial class DecisionGraphFilterView : UserControl
	{
		public DecisionGraphFilterView()
		{
			InitializeComponent();
		}
	}
}
