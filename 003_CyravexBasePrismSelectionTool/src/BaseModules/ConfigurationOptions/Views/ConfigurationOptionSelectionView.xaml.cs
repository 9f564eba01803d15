using System.Windows.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions.Views
{
    /// <summary>
    /// Lists the configuration options to choose and opens their editor.
    /// </summary>
    public partial class ConfigurationOptionSelectionView : UserControl
    {
        public ConfigurationOptionSelectionView()
        {
            InitializeComponent();
        }
    }
}
