/*
 * Shared base for the summary detail panels. It holds the wizard model, a display ModuleName that
 * starts empty, and an IsEnabled flag that notifies only on real changes. Subclasses set
 * ModuleName and IsEnabled after this constructor has run.
 */
using Cyravex.SelectionTool.Product.MigrationWizard.Core;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.MigrationWizard.ViewModels.Details
{
    public class SummaryDetailsViewModelBase : ViewModelBase
    {
        #region Properies
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                if (_isEnabled.Equals(value))
                {
                    return;
                }
                _isEnabled = value;
                RaisePropertyChanged(() => IsEnabled);
            }
        }

        public MigrationWizardModel MigrationWizardModel { get; set; }

        public string ModuleName { get; set; }
        #endregion

        #region Fields
        private bool _isEnabled;
        #endregion

        #region Constructor

        public SummaryDetailsViewModelBase(MigrationWizardModel migrationWizardModel)
        {
            MigrationWizardModel = migrationWizardModel;
            ModuleName = ""; 
        }
        #endregion
    }
}
