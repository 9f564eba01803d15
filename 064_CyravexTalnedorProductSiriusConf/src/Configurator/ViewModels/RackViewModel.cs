using System.Linq;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels
{
    /// <summary>
    /// The rack of the main page: the slots of the device, the main module slot among them.
    /// </summary>
    public class RackViewModel : CompositionViewModel
    {
        public RackViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel)
            : base(core, compositionModel)
        {
        }

        /// <summary>
        /// Read from the slot rows on every call, as the rows are rebuilt whenever the list
        /// changes.
        /// </summary>
        public SlotViewModel MainModuleSlot
        {
            get { return SlotsList.OfType<SlotViewModel>().FirstOrDefault(slot => slot.IsMainModuleSlot); }
        }

        [UserSelectionList("Slots")]
        public ObservableUserSelectionList SlotsList { get; set; }
    }
}
