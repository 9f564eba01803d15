/*
 * WPF user control code-behind that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Views
{
    /// <summary>
    /// Interaction logic for AdditionalOptionsView.xaml
    /// </summary>
    public partial class AdditionalOptionsView : UserControl
    {
        public AdditionalOptionsView()
        {
            // Without this call none of the XAML content appears.
            InitializeComponent();
        }
    }
}
