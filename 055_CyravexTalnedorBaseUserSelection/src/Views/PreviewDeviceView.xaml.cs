using System.Windows.Controls;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Views
{
    /// <summary>
    /// Shows a PreviewDeviceViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class PreviewDeviceView : UserControl
    {
        public PreviewDeviceView()
        {
            InitializeComponent();
        }
    }
}
