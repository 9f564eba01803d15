/*
 * Shows a compact rule-check summary for one Identifiable: a check-state string and a status text,
 * plus a command that opens a popup with the details. All displayed values are read live from a
 * RulesMetaInfos instance that the caller passes in and that Refresh changes in place by setting
 * its Source. Text-provider and violation-receiver events only re-raise property notifications, so
 * bindings re-read the values on a culture change or a new violation report. Refresh has to set
 * Source before the command becomes executable and before a violation count is shown.
 */
using Cyravex.Base.AppComponents.Rules;
using Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer.Views;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer.ViewModels
{
    /// <summary>
    /// ViewModel for displaying violations regarding rules
    /// </summary>
    internal class MasterViewModel : ViewModelBase, IRulesPresenter
    {
        /// <summary>
        /// Id of the localized word shown after the violation count in RuleStatusText.
        /// </summary>
        private const string MessageTextId = "RVV.Window.Messages";

        /// <summary>
        /// Shared with the creator; cleared by Dispose, after which Refresh throws
        /// RulesPresenterException.
        /// </summary>
        private RulesMetaInfos _metaInfos;
        private ITextProvider<string> _textProvider;
        private IViolationReceiver _violationReceiver;

        /// <summary>
        /// DefineServices subscribes to events before ShowRulesCommand exists, which is why
        /// UpdateViewer uses a null-conditional call on the command.
        /// </summary>
        public MasterViewModel(RulesMetaInfos metaInfos)
        {
            _metaInfos = metaInfos;

            //service locator resolve
            DefineServices();

            //create for constraintViolations
            ShowRulesCommand = new DelegateCommand(OnShowRulesCommandExecute, OnShowRulesCommandCanExecute);
        }

        /// <summary>
        /// Gets the icon size.
        /// </summary>
        public Cyravex.Windows.Controls.Icons.IconSizes IconSize => _metaInfos.IconSize;

        /// <summary>
        /// Gets the margin.
        /// </summary>
        public string Margin => _metaInfos.Margin;

        /// <summary>
        /// Gets the mode.
        /// </summary>
        public VisualizationMode Mode => _metaInfos.Mode;

        /// <summary>
        /// Gets the type for displaying a icon in xaml
        /// <see cref="Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer.Converter.RuleStateTypeToTemplateConverter"/>
        /// </summary>
        public string RuleState => _metaInfos.Source == null ? null : _violationReceiver.GetIdentifiableCheckState(_metaInfos.Source);

        /// <summary>
        /// Either the device name or a count followed by the localized message word; for example,
        /// with three violations for Source the result is "3 " followed by that word.
        /// </summary>
        public string RuleStatusText
        {
            get
            {
                //show device name if showDeviceName is true
                if (_metaInfos.ShowDeviceName)
                {
                    // With ShowDeviceName set and no Source yet, the text is null.
                    return _metaInfos.Source?.Name;
                }

                //"Messages" is shown otherwise

                var textRuleviewMessages = _textProvider.GetText(MessageTextId);

                // No Source yet: the count is not asked from the receiver and a fixed 0 is shown.
                if (_metaInfos.Source == null)
                {
                    return $"0 {textRuleviewMessages}";
                }

                // The violation list is counted on each read, so the text follows the receiver's
                // current state.
                return $"{_violationReceiver.GetRuleConstraintViolations(_metaInfos.Source).Count()} {textRuleviewMessages}";
            }
        }

        /// <summary>
        /// command to show the info window
        /// </summary>
        public DelegateCommand ShowRulesCommand { get; }

        /// <summary>
        /// Without a current ServiceLocator both service fields stay null; Dispose checks them for
        /// null before unsubscribing.
        /// </summary>
        private void DefineServices()
        {
            var serviceLocator = ServiceLocator.Current;
            if (serviceLocator == null)
            {
                return;
            }

            _textProvider = serviceLocator.GetInstance<ITextProvider<string>>();
            // Both subscriptions are removed again in Dispose, so this view model is not kept
            // alive by the services.
            _textProvider.TextChanged += OnCurrentCulturChanged;

            _violationReceiver = serviceLocator.GetInstance<IViolationReceiver>();
            _violationReceiver.RuleConstraintViolationsRaised += OnViolationReceiverChanged;
        }

        /// <summary>
        /// Runs base.Dispose first, then drops the meta infos and removes both event handlers.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            _metaInfos = null;
            if (_violationReceiver != null)
            {
                _violationReceiver.RuleConstraintViolationsRaised -= OnViolationReceiverChanged;
            }
            if (_textProvider != null)
            {
                _textProvider.TextChanged -= OnCurrentCulturChanged;
            }
        }

        /// <summary>
        /// The culture argument is not used; the localized message word is simply read again
        /// through the property notifications.
        /// </summary>
        private void OnCurrentCulturChanged(global::System.Globalization.CultureInfo newCultureInfo)
        {
            UpdateViewer();
        }

        #region ShowRulesCommand

        /// <summary>
        /// check if the _metaInfos.Source is not null
        /// </summary>
        private bool OnShowRulesCommandCanExecute()
        {
            // The command is enabled only once Refresh has set a Source; UpdateViewer re-evaluates
            // this.
            if (_metaInfos.Source == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// open the info window for detail informations
        /// </summary>
        private void OnShowRulesCommandExecute()
        {
            // A new popup view model is created each time the command runs, for the current
            // Source.
            var rulesViewerService = new RulesPopupViewModel();
            rulesViewerService.RefreshViolations(_metaInfos.Source, null);
            rulesViewerService.Show();
        }
        #endregion ShowRulesCommand

        private void OnViolationReceiverChanged(IEnumerable<RuleConstraintViolation> violations)
        {
            UpdateViewer();
        }

        /// <summary>
        /// Refreshes the specified identifiable.
        /// </summary>
        /// <param name="identifiable">The identifiable.</param>
        /// <exception cref="System.ArgumentNullException">
        /// identifiable
        /// or
        /// meta infos are not set.
        /// </exception>
        public void Refresh(Identifiable identifiable)
        {
            // Checked before the meta infos, so a null argument raises ArgumentNullException even
            // after Dispose.
            if (identifiable == null)
            {
                throw new global::System.ArgumentNullException(nameof(identifiable));
            }

            if (_metaInfos == null)
            {
                throw new RulesPresenterException("meta infos are not set.");
            }
            // Writes into the shared meta infos, then notifies bindings and the command.
            _metaInfos.Source = identifiable;
            UpdateViewer();
        }

        /// <summary>
        /// Re-raises notifications for the two computed properties and re-evaluates the command's
        /// enabled state.
        /// </summary>
        private void UpdateViewer()
        {
            RaisePropertyChanged(() => RuleState);
            RaisePropertyChanged(() => RuleStatusText);

            ShowRulesCommand?.RaiseCanExecuteChanged();
        }
    }
}
