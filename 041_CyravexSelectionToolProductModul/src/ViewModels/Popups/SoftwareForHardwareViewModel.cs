/*
 * Hosts the software-for-hardware content area inside a popup, built for "EngineeringSoftware".
 * Each Refresh resets, creates a new area and subscribes to its PopupClosed event. When that event
 * fires, this popup runs its close command. Reset unsubscribes before dropping the area, so only
 * the current area can close the popup.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware;
using Cyravex.Base.Windows.Prism;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;

using Microsoft.Practices.Prism.Mvvm;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups {
    /// <summary>
    ///     the software for hardware view model
    /// </summary>
    public class SoftwareForHardwareViewModel : BasePopupViewModel {
        private ISoftwareForHardwareArea _softwareForHardwareArea;

        /// <inheritdoc />
        public SoftwareForHardwareViewModel(ConfiguratorCore core) : base(core, PopupTypes.SoftwareForHardware) {
        }

        /// <summary>
        ///     gets or sets the software for hardware area
        /// </summary>
        /// <value>
        ///     the area
        /// </value>
        public ISoftwareForHardwareArea SoftwareForHardwareArea {
            get {
                return _softwareForHardwareArea;
            }

            set {
                _softwareForHardwareArea = value;
                RaisePropertyChanged(() => SoftwareForHardwareArea);
            }
        }

        /// <summary>
        /// The area stays set here and is released by the next Reset.
        /// </summary>
        private async void OnInnerPopupClosed(PopupCloseStates closeState, object additionalInfos) {
            // When no close command is set, closeTask is null and nothing is awaited.
            Task closeTask = ClosePopupCommand?.Execute(null);

            if (null != closeTask) {
                await closeTask;
            }
        }

        /// <inheritdoc />
        public override void Refresh() {
            base.Refresh();
            // Reset runs before the new area is created, so the old area's handler is removed
            // first.
            Reset();
            SoftwareForHardwareArea = SoftwareForHardwareFactory.GetSoftwareContentArea("EngineeringSoftware");
            SoftwareForHardwareArea.PopupClosed += OnInnerPopupClosed;
        }

        /// <inheritdoc />
        public override void Reset() {
            base.Reset();

            if (null != SoftwareForHardwareArea) {
                SoftwareForHardwareArea.PopupClosed -= OnInnerPopupClosed;
            }
             
            SoftwareForHardwareArea = null;
        }
    }
}
