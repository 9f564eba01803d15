/*
 * Code-behind for the navigation area view, a UserControl whose constructor only builds the
 * content declared in its XAML markup, with no further logic.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Details
{
	/// <summary>
	/// Interaction logic for NavigationAreaView.xaml
	/// </summary>
	public partial class NavigationAreaView : UserControl
	{
		public NavigationAreaView()
		{
			InitializeComponent();
		}

	}
}
