/*
 * Code-behind for the edit configuration option user control; its only work is building the
 * content declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions.Views
{
    /// <summary>
    /// Interaction logic for EditConfigurationOptionView.xaml
    /// </summary>
    public partial class EditConfigurationOptionView : UserControl
    {
        public EditConfigurationOptionView()
        {
            // Loads the markup and connects named elements, so it must run first.
            InitializeComponent();
        }
    }
}
