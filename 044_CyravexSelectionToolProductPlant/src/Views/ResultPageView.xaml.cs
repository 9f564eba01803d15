using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The result page of the plant configurator (ResultPageViewModel): messages, the project to create the devices in and the command that creates them.
    /// </summary>
    public partial class ResultPageView : UserControl
    {
        public ResultPageView()
        {
            InitializeComponent();
        }
    }
}
