/*
 * Code-behind for a WPF user control that only builds its XAML-defined content.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser.EnergyTransformerSelector.Views
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class MainView : UserControl
    {
        public MainView()
        {
            // InitializeComponent is generated from the XAML; without it the control shows none of
            // its markup.
            this.InitializeComponent();
        }
    }
}
