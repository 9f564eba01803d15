using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.SelectionTool.Product.SoftwareConnections.View
{
    /// <summary>
    /// Lists the software that can be connected to the device, one check box each, with the button
    /// that creates the checked connection.
    /// </summary>
    public partial class CreateNewSoftwarePopupView : PopupControl
    {
        public CreateNewSoftwarePopupView()
        {
            InitializeComponent();
        }
    }
}
