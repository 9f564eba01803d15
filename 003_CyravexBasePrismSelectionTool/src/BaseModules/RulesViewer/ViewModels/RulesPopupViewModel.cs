/*
 * Popup view model that puts rule violations into a fresh RulesContentViewModel and shows it
 * through the popup service. The constructor subscribes to the violation receiver, so the instance
 * must be disposed to drop that subscription and the current content. Violations from the receiver
 * go through OnRuleConstraintViolationsRaised, which refreshes the content and then shows the
 * popup. Callers can also call RefreshViolations and Show directly.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.AppComponents.Rules;
using Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer.Views;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer.ViewModels
{
    /// <summary>
    /// Popup showing rule violations in a <see cref="RulesContentViewModel"/>. While
    /// <see cref="ShowRuleViolationsInDialog"/> is set, violations raised by the violation receiver
    /// open the popup by themselves.
    /// </summary>
    public class RulesPopupViewModel : BasePopupViewModel, IRulesPopupPresenter
    {
        private readonly IPopupService _popupService;
        private readonly IViolationReceiver _violationReceiver;

        public RulesPopupViewModel()
        {
            _popupService = ServiceLocator.Current.GetInstance<IPopupService>();
            _violationReceiver = ServiceLocator.Current.GetInstance<IViolationReceiver>();
            // The receiver holds this handler, and with it this instance, until Dispose removes
            // it.
            _violationReceiver.RuleConstraintViolationsRaised += OnRuleConstraintViolationsRaised;
        }

        public RulesContentViewModel Content { get; private set; }

        public bool ShowRuleViolationsInDialog { get; set; }

        public override void Dispose()
        {
            base.Dispose();
            _violationReceiver.RuleConstraintViolationsRaised -= OnRuleConstraintViolationsRaised;
            Content?.Dispose();
            Content = null;
        }

        private void OnRuleConstraintViolationsRaised(IEnumerable<RuleConstraintViolation> violations)
        {
            // An empty or null set never opens the popup.
            if (!ShowRuleViolationsInDialog || violations == null || !violations.Any())
            {
                return;
            }

            // Violations from the receiver are not tied to one element, so no identifiable is
            // passed.
            RefreshViolations(null, violations);
            Show();
        }

        /// <summary>
        /// Null violations make the content read them for the identifiable itself.
        /// </summary>
        public void RefreshViolations(Identifiable identifiable, IEnumerable<RuleConstraintViolation> ruleConstraintViolations)
        {
            // Each refresh replaces the content, and the old content is disposed first.
            Content?.Dispose();
            // The content's close action closes this popup.
            Content = new RulesContentViewModel(identifiable, ruleConstraintViolations) { CloseAction = () => ClosePopup() };
            RaisePropertyChanged(() => Content);
        }

        public void Show()
        {
            _popupService.Show<RulesPopup>(this);
        }
    }
}
