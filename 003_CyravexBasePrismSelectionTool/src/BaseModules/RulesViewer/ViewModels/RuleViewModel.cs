using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer.ViewModels
{
    /// <summary>
    /// One row of the rules viewer: the texts of a rule constraint violation and what can be done
    /// with it (acknowledge, correct, go to its device).
    /// </summary>
    public class RuleViewModel : ViewModelBase
    {
        /// <summary>
        /// Text id of the button that selects the device of the violation.
        /// </summary>
        private const string NavigateTextId = "RVV.Navigate";

        private readonly IRuleViolationsInformationService _informationService;
        private readonly ITextProvider<string> _textProvider;

        public RuleViewModel(RuleConstraintViolation violation, bool canPublishGoTo)
        {
            Violation = violation;
            CanPublishGoTo = canPublishGoTo;
            _informationService = ServiceLocator.Current.GetInstance<IRuleViolationsInformationService>();
            _textProvider = ServiceLocator.Current.GetInstance<ITextProvider<string>>();
        }

        public bool CanAutoCorrect => _informationService.OnErrorFixCommandCanExecute(Violation);

        public bool CanHide => _informationService.CanViolationAcknowledge(Violation);

        public bool CanNavigate => _informationService.GetIdentifiable(Violation) is Device;

        public bool CanPublishGoTo { get; }

        public string Details => _informationService.GetRuleDetailsText(Violation);

        public string Header => _informationService.GetViolationText(Violation);

        public bool IsHidden => _informationService.IsViolationAcknowledged(Violation);

        public string NavigationTextId => CanNavigate ? NavigateTextId : null;

        public string RuleType => Violation.Rule.RuleType;

        public string Solution => _informationService.GetRuleSolutionText(Violation);

        public string SourceObject => _informationService.GetIdentifiableName(Violation);

        /// <summary>
        /// The product type of the violation's device followed by the device name.
        /// </summary>
        public string SourceObjectTree => $"{_informationService.GetIdentifiableProductTypeText(Violation)} - {SourceObject}";

        /// <summary>
        /// The localized severity (error, warning, info) of the rule.
        /// </summary>
        public string Type
        {
            get
            {
                switch (RuleType)
                {
                    case "Error":
                        return _textProvider.GetText(RuleTypeTextIds.Error);
                    case "Warning":
                        return _textProvider.GetText(RuleTypeTextIds.Warning);
                    default:
                        return _textProvider.GetText(RuleTypeTextIds.Info);
                }
            }
        }

        public RuleConstraintViolation Violation { get; }

        /// <summary>
        /// The device (or network) the violation belongs to; none when it cannot be found.
        /// </summary>
        public IEnumerable<IIdentifiable<string>> GetGoToObjects()
        {
            var identifiable = _informationService.GetIdentifiable(Violation);
            return identifiable == null ? Enumerable.Empty<IIdentifiable<string>>() : new[] { identifiable };
        }

        /// <summary>
        /// Selects the device of the violation.
        /// </summary>
        public void Navigate()
        {
            var device = _informationService.GetIdentifiable(Violation) as Device;
            ServiceLocator.Current.GetInstance<IStateMachineClientBusiness>().Process(new DevicesSelectedMessage(this, device));
        }

        /// <summary>
        /// Acknowledges the violation, or takes an acknowledgement back.
        /// </summary>
        public void ToggleHideViolation()
        {
            if (IsHidden)
            {
                _informationService.DisableAcknowledged(new[] { Violation }, _informationService.GetRuleName(Violation));
                return;
            }

            _informationService.OnAcknowledgeCommandExecute(Violation);
        }

        public void TriggerAutoCorrection()
        {
            _informationService.OnErrorFixCommandExecute(Violation);
        }
    }
}
