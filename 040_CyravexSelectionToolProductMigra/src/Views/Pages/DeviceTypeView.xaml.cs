using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.MigrationWizard.Views.Pages
{
    /// <summary>
    /// Interaction logic for DeviceTypeView.xaml
    /// </summary>
    public partial class DeviceTypeView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceTypeView" /> class.
        /// </summary>
        public DeviceTypeView()
        {
            InitializeComponent();
        }
    }
}
