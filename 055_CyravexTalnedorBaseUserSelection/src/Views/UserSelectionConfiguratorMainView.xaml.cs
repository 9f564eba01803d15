using System.Windows.Controls;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Views
{
    /// <summary>
    /// Shows a UserSelectionConfiguratorMainViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class UserSelectionConfiguratorMainView : UserControl
    {
        public UserSelectionConfiguratorMainView()
        {
            InitializeComponent();
        }
    }
}
