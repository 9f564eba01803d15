/*
 * A page that lists the devices the ServiceWrapper reports as unknown. Refresh appends them to an
 * observable collection after the base refresh, and Reset clears that collection before resetting
 * the base page.
 */
using System.Collections.ObjectModel;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Program.TiaPortalOpenness.Core;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.ImportConfigurator.ViewModels
{
    public class UnknownDevicesPageViewModel : PageViewModel
    {
        private readonly ServiceWrapper _serviceWrapper;
        
        public UnknownDevicesPageViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel,
                                           ServiceWrapper serviceWrapper)
            : base(core, compositionModel, "TiaPortal.ImportConfigurator", "/Program.TiaPortalOpenness;component/Views/Icons/")
        {
            _serviceWrapper = serviceWrapper;
        }

        /// <summary>
        /// Created together with the page and never replaced by the class itself, so the view's
        /// binding stays on the same collection.
        /// </summary>
        public ObservableCollection<Device> UnknownDevices { get; set; } = new ObservableCollection<Device>();

        public override bool DisableIfInvisible => false;

        private void Init()
        {
            // Devices are appended without clearing first, so calling Refresh twice without a
            // Reset in between lists them twice.
            foreach(Device device in _serviceWrapper.GetUnknownDevices())
            {
                UnknownDevices.Add(device);
            }
        }

        public override void Refresh()
        {
            base.Refresh();

            Init();
        }

        /// <summary>
        /// Reset empties the collection the view is bound to, so a Refresh after Reset starts
        /// from no entries.
        /// </summary>
        public override void Reset()
        {
            UnknownDevices.Clear();

            base.Reset();
        }
    }
}
