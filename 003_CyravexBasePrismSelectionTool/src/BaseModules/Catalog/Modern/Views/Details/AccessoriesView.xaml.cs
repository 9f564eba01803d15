/*
 * Code-behind for the accessories view, whose constructor only builds its XAML-declared content.
 */
using Cyravex.Base.Windows.SelectionTool;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Details
{
	public partial class AccessoriesView : UserControl
	{
		public AccessoriesView()
		{
			InitializeComponent();
		}
	}
}
