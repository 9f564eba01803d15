using System.Windows.Controls;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Views
{
    /// <summary>
    /// Shows a TextOptionViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class TextOptionView : UserControl
    {
        public TextOptionView()
        {
            InitializeComponent();
        }
    }
}
