namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views
{
	using System.Windows.Controls;

	/// <summary>
	/// Shows the catalog presenter: its navigation levels, the recommendations and the selected
	/// catalog level.
	/// </summary>
	public partial class CatalogView : UserControl
	{
		public CatalogView()
		{
			InitializeComponent();
		}
	}
}
