using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views.Properties
{
    /// <summary>
    /// The properties of a network (NetworkPropertiesViewModel): its name and type.
    /// </summary>
    public partial class NetworkPropertiesView : UserControl
    {
        public NetworkPropertiesView()
        {
            InitializeComponent();
        }
    }
}
