using System.Windows.Controls;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Views
{
    /// <summary>
    /// Shows a ResultPageViewModelBase; the code-behind only loads the XAML.
    /// </summary>
    public partial class ResultPageView : UserControl
    {
        public ResultPageView()
        {
            InitializeComponent();
        }
    }
}
