using System.Windows.Controls;

namespace Cyravex.Product.ConfigurationWizard.Views
{
	/// <summary>
	/// Interaction logic for ConfigurationWizardView.xaml
	/// </summary>
	public partial class ConfigurationWizardView : UserControl
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ConfigurationWizardView" /> class.
		/// </summary>
		public ConfigurationWizardView()
		{
			this.InitializeComponent();
		}
	}
}
