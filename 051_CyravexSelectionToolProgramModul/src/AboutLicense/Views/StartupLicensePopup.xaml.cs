using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.SelectionTool.Program.Modules.AboutLicense.Views
{
    /// <summary>
    /// The licence popup shown at first start (StartupLicenseViewModel): the licence presenter, OK and Cancel.
    /// </summary>
    public partial class StartupLicensePopup : PopupControl
    {
        public StartupLicensePopup()
        {
            InitializeComponent();
        }
    }
}
