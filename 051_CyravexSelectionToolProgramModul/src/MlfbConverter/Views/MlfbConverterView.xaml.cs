using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.SelectionTool.Program.Modules.MlfbConverter.Views
{
    /// <summary>
    /// The order number converter (MlfbConverterViewModel): each invalid number with its replacement.
    /// </summary>
    public partial class MlfbConverterView : PopupControl
    {
        public MlfbConverterView()
        {
            InitializeComponent();
        }
    }
}
