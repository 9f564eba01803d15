using System.Windows.Controls;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Views
{
    /// <summary>
    /// Shows a DoubleOptionViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class DoubleOptionView : UserControl
    {
        public DoubleOptionView()
        {
            InitializeComponent();
        }
    }
}
