using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.MigrateMlfbsWizard.Views
{
    /// <summary>
    /// Dialog of the MLFB migration wizard: source file, sheet and column, target file, start.
    /// </summary>
    public partial class MigrateMlfbsWizardDialog : UserControl
    {
        public MigrateMlfbsWizardDialog()
        {
            InitializeComponent();
        }
    }
}
