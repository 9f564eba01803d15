/*
 * Wraps one device as a migration area that starts enabled and drops its device reference when
 * disposed, after the base disposal has run.
 */
namespace Cyravex.SelectionTool.Product.MigrationWizard.ViewModels
{
    public class DeviceAreaViewModel : MigrationAreaViewModelBase
    {
        private Cyravex.Business.SelectionTool.Model.Device _device;
        public DeviceAreaViewModel(Cyravex.Business.SelectionTool.Model.Device device)
        {
            _device = device;
            IsEnabled = true;
        }

        public override void Dispose()
        {
            base.Dispose();
            _device = null;
        }
    }

}
