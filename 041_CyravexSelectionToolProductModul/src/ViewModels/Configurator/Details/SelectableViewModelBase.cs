/*
 * Base for selectable configurator detail view models. It holds the ConfiguratorCore it is given,
 * a selection flag and a busy flag for slot definition. Its GetArticle hook returns null unless
 * overridden, as RackViewModel does.
 */
using System.Runtime.CompilerServices;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Configurator.Details
{
    public class SelectableViewModelBase : MdcBaseViewModel
    {
        private bool _isDefineSlotsRunning;
        private bool _isSelected;
        /// <summary>
        /// Cleared by Dispose, so derived members that read it afterwards must check for null, as
        /// GetSimpleRackSlots does.
        /// </summary>
        protected ConfiguratorCore Core;

        public SelectableViewModelBase(ConfiguratorCore Core)
        {
            this.Core = Core;
        }

        /// <summary>
        /// Raises a change on every set. RackViewModel sets it to true and back to false around
        /// each slot rebuild.
        /// </summary>
        public bool IsDefineSlotsRunning
        {
            get { return _isDefineSlotsRunning; }
            set
            {
                _isDefineSlotsRunning = value;
                RaisePropertyChanged(() => IsDefineSlotsRunning);
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            Core = null;
        }

        public virtual Article GetArticle()
        {
            return null;
        }
    }
}
