using System.Windows.Controls;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Views
{
    /// <summary>
    /// Shows a PriceViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class PriceView : UserControl
    {
        public PriceView()
        {
            InitializeComponent();
        }
    }
}
