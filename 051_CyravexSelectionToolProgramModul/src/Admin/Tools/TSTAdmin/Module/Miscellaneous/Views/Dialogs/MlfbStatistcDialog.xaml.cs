using System.Windows;

namespace Cyravex.SelectionTool.Admin.Tools.TSTAdmin.Module.Miscellaneous.Views.Dialogs
{
    /// <summary>
    /// The MLFB statistics dialog (MlfbStatistic MasterViewModel) with its Close and Cancel buttons.
    /// </summary>
    public partial class MlfbStatistcDialog : Window
    {
        public MlfbStatistcDialog()
        {
            InitializeComponent();
        }
    }
}
