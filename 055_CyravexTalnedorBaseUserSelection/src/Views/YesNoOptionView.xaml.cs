using System.Windows.Controls;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Views
{
    /// <summary>
    /// Shows a YesNoOptionViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class YesNoOptionView : UserControl
    {
        public YesNoOptionView()
        {
            InitializeComponent();
        }
    }
}
