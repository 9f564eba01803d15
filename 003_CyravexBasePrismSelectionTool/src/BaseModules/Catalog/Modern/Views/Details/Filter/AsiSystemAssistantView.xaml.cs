namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Details.Filter
{
	using System.Windows.Controls;

	/// <summary>
	/// The AS-Interface assistant of a catalog filter: the AS-i system it builds and the command
	/// that creates its devices.
	/// </summary>
	public partial class AsiSystemAssistantView : UserControl
	{
		public AsiSystemAssistantView()
		{
			InitializeComponent();
		}
	}
}
