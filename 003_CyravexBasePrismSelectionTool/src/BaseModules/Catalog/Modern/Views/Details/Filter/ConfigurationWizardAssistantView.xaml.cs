/*
 * Code-behind for the configuration wizard assistant view; its constructor only builds the
 * XAML-declared content.
 */
using System.Windows.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Details.Filter
{
	/// <summary>
	/// Interaction logic for ConfigurationWizardAssistantView.xaml
	/// </summary>
	public partial class ConfigurationWizardAssistantView : UserControl
	{
		public ConfigurationWizardAssistantView()
		{
			InitializeComponent();
		}
	}
}
