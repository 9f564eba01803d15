/*
 * Base class for IWLAN pages that fixes two display settings of PageViewModel for every page
 * derived from it.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel
{
    public abstract class IwlanPageViewModelBase : PageViewModel
    {
        protected IwlanPageViewModelBase(IUserSelectionConfiguratorCore core,
            UserSelectionConfiguratorComposition compositionModel, string textIdPrefix, string configuratorIconPath = null)
            : base(core, compositionModel, textIdPrefix, configuratorIconPath)
        {
        }

        /// <summary>
        /// Every IWLAN page uses the cloud style.
        /// </summary>
        public override bool CloudStyle
        {
            get { return true; }
        }

        /// <summary>
        /// Pages are not disabled when invisible.
        /// </summary>
        public override bool DisableIfInvisible
        {
            get { return false; }
        }
    }
}
