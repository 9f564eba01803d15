using System.Windows.Controls;

namespace Cyravex.Product.ConfigurationWizardAssistent.Views
{
    /// <summary>
    /// Interaction logic for ConfigurationWizardAssistentView.xaml
    /// </summary>
    public partial class ConfigurationWizardAssistentView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationWizardAssistentView" /> class.
        /// </summary>
        public ConfigurationWizardAssistentView()
        {
            InitializeComponent();
        }
    }
}
