/*
 * Wraps a Device with a bindable MigrateDevice flag that starts true, so every wrapped device
 * counts as selected for migration until it is cleared. Name is taken from the device once, at
 * construction.
 */
using System.Linq.Expressions;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.MigrationWizard.Core
{
    public class MigratableDevice : ViewModelBase
    {
        private bool _migrateDevice;
        public Device Device { get; private set; }

        public bool MigrateDevice
        {
            get
            {
                return _migrateDevice;
            }
            set
            {
                // Assigning the current value again returns early, so no change notification is
                // raised.
                if (value.Equals(_migrateDevice))
                {
                    return;
                }
                _migrateDevice = value;
                RaisePropertyChanged(() => MigrateDevice);
            }
        }

        public string Name { get; private set; }

        public MigratableDevice(Device device)
        {
            Device = device;
            Name = device.Name;
            MigrateDevice = true;
        }
    }
}
