/*
 * Code-behind for the article comparison view; its constructor only loads the XAML-defined content
 * through InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Views
{
	/// <summary>
	/// Interaction logic for ArticleCompareView.xaml
	/// </summary>
	public partial class ArticleCompareView
	{
		public ArticleCompareView()
		{
			this.InitializeComponent();
		}
	}
}
