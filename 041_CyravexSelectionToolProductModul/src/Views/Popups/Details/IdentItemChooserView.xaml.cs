using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Popups.Details
{
    /// <summary>
    /// Popup choosing a reader for a communication module (IdentItemChooserViewModel).
    /// </summary>
    public partial class IdentItemChooserView : PopupControl
    {
        public IdentItemChooserView()
        {
            InitializeComponent();
        }
    }
}
