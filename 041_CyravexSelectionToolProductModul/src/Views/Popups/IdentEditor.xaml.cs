using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Popups
{
    /// <summary>
    /// Popup listing the readers of a communication module (IdentEditorViewModel).
    /// </summary>
    public partial class IdentEditor : PopupControl
    {
        public IdentEditor()
        {
            InitializeComponent();
        }
    }
}
