using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views
{
    /// <summary>
    /// The properties area of a network configurator (MasterPropertiesViewModel): the properties of the selected element.
    /// </summary>
    public partial class MasterPropertiesView : UserControl
    {
        public MasterPropertiesView()
        {
            InitializeComponent();
        }
    }
}
