using System.Windows;

namespace Cyravex.Talnedor.Product.MigrateMlfbsWizard.Views
{
    /// <summary>
    /// Dialog of the MLFB migration wizard: source file, sheet and column, target file, start.
    /// </summary>
    public partial class MigrateMlfbsWizardDialog : Window
    {
        public MigrateMlfbsWizardDialog()
        {
            InitializeComponent();
        }
    }
}
