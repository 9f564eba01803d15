using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Talnedor.Product.SiriusConfigurator
{
    /// <summary>
    /// Base of the list elements that hold an article: a slot or a loose accessory. Each kind names
    /// its order-number option and says how its article is cleared.
    /// </summary>
    public abstract class SiriusListElementViewModelBase : ListElementViewModel
    {
        private DelegateCommand _clearSelectedSlotCommand;

        protected SiriusListElementViewModelBase(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement compositionModel)
            : base(core, compositionModel)
        {
        }

        /// <summary>
        /// Asked for once and kept, so the view binds to one instance.
        /// </summary>
        public DelegateCommand ClearSelectedSlotCommand
        {
            get { return _clearSelectedSlotCommand ?? (_clearSelectedSlotCommand = GetClearSelectedSlotCommand()); }
        }

        public abstract TextOptionViewModel MlfbOption { get; set; }

        public abstract DelegateCommand GetClearSelectedSlotCommand();
    }
}
