/*
 * Binds a new software item and also exposes its device and type text ids.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Core;
using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Core.ValueObjects;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.ViewModels.Items
{
    public class NewSoftwareViewModel : BaseItemViewModel
    {
        /// <summary>
        /// Typed reference kept so that the properties specific to new software can be read without
        /// casting the base item.
        /// </summary>
        private readonly NewSoftware _newSoftware;

        public NewSoftwareViewModel(SoftwareSelectorCore core, NewSoftware newSoftware) : base(core, newSoftware)
        {
            _newSoftware = newSoftware;
        }

        public string SoftwareDeviceTextId => _newSoftware.SoftwareDeviceTextId;

        public string SoftwareTypeTextId => _newSoftware.SoftwareTypeTextId;
    }
}
