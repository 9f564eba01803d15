using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The AS-Interface page of the plant configurator (AsiSystemPageViewModel): its units and the command that adds one.
    /// </summary>
    public partial class AsiSystemPageView : UserControl
    {
        public AsiSystemPageView()
        {
            InitializeComponent();
        }
    }
}
