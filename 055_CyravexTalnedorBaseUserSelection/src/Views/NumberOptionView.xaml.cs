using System.Windows.Controls;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Views
{
    /// <summary>
    /// Shows a NumberOptionViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class NumberOptionView : UserControl
    {
        public NumberOptionView()
        {
            InitializeComponent();
        }
    }
}
