/*
 * Popup control shown modally for dialog selections; its constructor only loads its XAML-defined
 * content.
 */
using Cyravex.Windows.Prism.Popup.Controls;
using System.Windows;

namespace Cyravex.Talnedor.Product.NewDevice.Views
{
    /// <summary>
    /// Interaction logic for NewDevicePopup.xaml
    /// </summary>
    public partial class NewDevicePopup : PopupControl
    {
        public NewDevicePopup()
        {
            InitializeComponent();
        }
    }
}
