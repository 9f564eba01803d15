using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Views
{
    /// <summary>
    /// Shows a CommunicationProcessorViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class CommunicationProcessorView : UserControl
    {
        public CommunicationProcessorView()
        {
            InitializeComponent();
        }
    }
}
