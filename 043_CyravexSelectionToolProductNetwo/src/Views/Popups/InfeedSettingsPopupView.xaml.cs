using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views.Popups
{
    /// <summary>
    /// The infeed settings popup of a device (InfeedSettingsPopupViewModel): per module its own 2L infeed, load current and sum, applied or cancelled.
    /// </summary>
    public partial class InfeedSettingsPopupView : UserControl
    {
        public InfeedSettingsPopupView()
        {
            InitializeComponent();
        }
    }
}
