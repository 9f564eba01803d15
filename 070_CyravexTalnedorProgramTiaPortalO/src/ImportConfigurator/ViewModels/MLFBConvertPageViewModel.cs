/*
 * A page that hosts one sub view model, an MlfbConvertWrapperViewModel, which lists the invalid
 * order numbers and their replacements. Refresh creates and refreshes a new wrapper after the base
 * refresh. Reset resets it, clears it, and then resets the base page.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Program.TiaPortalOpenness.Core;
using Cyravex.Windows.Prism;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.ImportConfigurator.ViewModels
{
    public class MlfbConvertPageViewModel : PageViewModel
    {
        private readonly ServiceWrapper _serviceWrapper;

        public MlfbConvertPageViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel,
                                        ServiceWrapper serviceWrapper)
            : base(core, compositionModel, "TiaPortal.ImportConfigurator", "/Program.TiaPortalOpenness;component/Views/Icons/")
        {
            _serviceWrapper = serviceWrapper;
        }

        /// <summary>
        /// Typed as ViewModelBase. Init always stores an MlfbConvertWrapperViewModel here.
        /// </summary>
        private ViewModelBase _converterPresenter;

        /// <summary>
        ///     Gets or sets the SubPresenter
        /// </summary>
        public ViewModelBase ConverterPresenter
        {
            get
            {
                return _converterPresenter;
            }
            set
            {
                _converterPresenter = value;
                RaisePropertyChanged(() => ConverterPresenter);
            }
        }

        private void Init()
        {
            // Assigning through the property raises the change notification so that the view binds
            // to the new wrapper. The wrapper then fills itself in its own Refresh.
            ConverterPresenter = new MlfbConvertWrapperViewModel(_serviceWrapper, Core);
            ConverterPresenter.Refresh();
        }

        public override void Refresh()
        {
            base.Refresh();

            Init();
        }

        public override void Reset()
        {
            ConverterPresenter?.Reset();
            // Setting the property to null after the reset means a later Refresh always starts
            // from a fresh wrapper.
            ConverterPresenter = null;

            base.Reset();
        }

        public override bool DisableIfInvisible => false;
    }
}
