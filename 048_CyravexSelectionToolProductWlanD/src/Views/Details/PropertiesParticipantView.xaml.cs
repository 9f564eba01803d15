/*
 * Code-behind for a WPF user control; the constructor only loads the control's XAML-defined
 * content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Views.Details
{
    public partial class PropertiesParticipantView : UserControl
    {
        public PropertiesParticipantView()
        {
            InitializeComponent();
        }
    }
}
