using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views.Properties
{
    /// <summary>
    /// The properties of a cable or wireless medium (TransmissionMediumPropertiesViewModel): its name and type.
    /// </summary>
    public partial class TransmissionMediumPropertiesView : UserControl
    {
        public TransmissionMediumPropertiesView()
        {
            InitializeComponent();
        }
    }
}
