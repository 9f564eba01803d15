using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Core
{
    /// <summary>
    /// Page of the identification configurators. It carries the configurator the page belongs to,
    /// so the plant wizard can show only the pages of the chosen identification type.
    /// </summary>
    public abstract class IdentPageViewModel : PageViewModel
    {
        private bool _showPage = true;

        protected IdentPageViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel, string textIdPrefix, string iconPath)
            : base(core, compositionModel, textIdPrefix, iconPath)
        {
        }

        /// <summary>
        /// The configurator the page belongs to; pages of the identification configurator itself
        /// are never hidden by the identification type.
        /// </summary>
        public IdentPageType PageType { get; set; }

        /// <summary>
        /// False hides the page whatever its model says.
        /// </summary>
        public bool ShowPage
        {
            get { return _showPage; }
            set
            {
                if (_showPage == value)
                {
                    return;
                }

                _showPage = value;
                RaisePropertyChanged(() => ShowPage);
                RaisePropertyChanged(() => Visible);
            }
        }

        public override bool Visible => ShowPage && base.Visible;
    }
}
