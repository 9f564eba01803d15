/*
 * Code-behind for the catalog level view, whose constructor only builds the content declared in
 * its XAML markup.
 */
using System.Windows.Controls;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Controls;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Popups;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Details
{
	/// <summary>
	///     Interaction logic for CatalogLevelView.xaml
	/// </summary>
	public partial class CatalogLevelView
	{
		public CatalogLevelView()
		{
			// Elements named in the markup stay null until this call has run.
			InitializeComponent();
		}
	}
}
