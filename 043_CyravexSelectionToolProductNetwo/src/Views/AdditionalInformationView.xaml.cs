using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views
{
    /// <summary>
    /// The additional information area of a network configurator (AdditionalInformationViewModel): its details areas.
    /// </summary>
    public partial class AdditionalInformationView : UserControl
    {
        public AdditionalInformationView()
        {
            InitializeComponent();
        }
    }
}
