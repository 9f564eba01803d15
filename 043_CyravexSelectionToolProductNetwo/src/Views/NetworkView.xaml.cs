using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views
{
    /// <summary>
    /// A network in the network diagram (NetworkViewModel): selects it (Ctrl+click adds it to the selection, a right click
    /// selects it before its menu opens); an interface dropped on it joins it; its thumb moves it up or down; its context
    /// menu exports it, adds an AS-i slave or a power supply connected to it and removes it.
    /// </summary>
    public partial class NetworkView : UserControl
    {
        public NetworkView()
        {
            InitializeComponent();
        }
    }
}
