/*
 * Option attribute whose CreateOption builds a RackViewModel bound to the given core and parent
 * composition. It passes an empty string to its base attribute.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Core
{
    internal class RackAttribute : UserSelectionOptionAttribute
    {
        public RackAttribute()
            : base(string.Empty)
        {
        }

        /// <summary>
        /// Returns a new view model on each call, so no state is shared between options.
        /// </summary>
        public override CompositionViewModel CreateOption(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition parent)
        {
            return new RackViewModel(core, parent);
        }
    }
}
