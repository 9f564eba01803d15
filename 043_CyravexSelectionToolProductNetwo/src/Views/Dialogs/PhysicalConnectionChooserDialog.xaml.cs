using System.Windows;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views.Dialogs
{
    /// <summary>
    /// Dialog that chooses the cable and plugs of a physical connection
    /// (PhysicalConnectionChooserViewModel); it closes when the model sets ToBeClosed.
    /// </summary>
    public partial class PhysicalConnectionChooserDialog : Window
    {
        public PhysicalConnectionChooserDialog()
        {
            InitializeComponent();
        }
    }
}
