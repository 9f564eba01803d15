/*
 * Backs an information popup whose text is the first element of an object array handed to Refresh.
 * ApplyCommand closes the popup and passes that same array back to the close command. The second
 * constructor lets the same behaviour serve other popup types.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups
{
    public class SimpleInformationViewModel : BasePopupViewModel
    {
        /// <summary>
        /// Set only by a successful Refresh, so it is non-empty whenever it is not null.
        /// </summary>
        internal object[] AdditionalInfos { get; set; }

        public SimpleInformationViewModel(ConfiguratorCore core) : base(core, PopupTypes.SimpleInfo)
        {
        }
        public SimpleInformationViewModel(ConfiguratorCore core, PopupTypes popupType) : base(core, popupType)
        {
        }

        public DelegateCommand ApplyCommand { get; set; }

        /// <summary>
        /// Hack: Localized Text aus den AdditionalInfos holen, da alle Types existieren. In diesem Fall muss der String an 1. Stelle sein.
        /// Hieraus kann ggf. eine TextId gebaut und in einem ResourceDictionary nachgeschlagen werden.
        /// </summary>
        public string LocalizedInfoText
        {
            get
            {
                // With no array or an empty one there is no text; otherwise the first element's
                // ToString result is shown.
                if (AdditionalInfos == null || !AdditionalInfos.Any()) return null;
                return AdditionalInfos[0].ToString();
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            AdditionalInfos = null;
        }

        protected virtual bool OnApplyCommandCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Runs as async void so the command can await the close Task; nothing is awaited when
        /// there is no close command.
        /// </summary>
        protected virtual async void OnApplyCommandExecute()
        {
            Task closeTask = ClosePopupCommand?.Execute(AdditionalInfos); // Close this popup.
            if (closeTask != null)
            {
                await closeTask;
            }
        }

        public override void Refresh(object additionalInfos)
        {
            base.Refresh(additionalInfos);

            var infos = additionalInfos as object[];
            // A missing or empty array logs an error and opens the error popup, keeping the
            // previous AdditionalInfos.
            if ((null == infos) || !infos.Any())
            {
                ServiceHelper.Logger.Error(new Exception("the information is not available as object array."), this);
                ConfiguratorLayoutHelper.RaiseOpenInfoPopup(PopupTypes.Error, PopupAreas.Center);
                return;
            }

            AdditionalInfos = infos;
            // LocalizedInfoText is computed from AdditionalInfos and has no setter, so its change
            // must be raised here.
            RaisePropertyChanged(()=>LocalizedInfoText);
        }

        internal override void RegistCommands()
        {
            base.RegistCommands();
            // The execute and can-execute handlers are virtual, so derived popups can change what
            // Apply does and when it is enabled.
            ApplyCommand = new DelegateCommand(OnApplyCommandExecute, OnApplyCommandCanExecute);
        }

        internal override void UnregistCommands()
        {
            base.UnregistCommands();
            ApplyCommand = null;
        }
    }
}
