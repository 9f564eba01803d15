using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views
{
    /// <summary>
    /// The device chooser of a network configurator (ChooserMainViewModel): the projects to take devices from and their devices not yet placed, dragged from here onto the diagram.
    /// </summary>
    public partial class ChooserView : UserControl
    {
        public ChooserView()
        {
            InitializeComponent();
        }
    }
}
