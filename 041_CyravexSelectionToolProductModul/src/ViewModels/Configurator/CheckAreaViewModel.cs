/*
 * Keeps the rule violation list for the configurator's current device up to date. Refresh reads
 * every violation of that device from the violation receiver, then filters by ViolationType using
 * the information service's acknowledge check. Refresh(object) can switch that kind first. The
 * constructor subscribes to the receiver's raised event and refreshes once. Each raise then
 * triggers a full refresh that ignores the violations passed with the event.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Rule;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using static Cyravex.Base.Prism.SelectionTool.Messages.ShowMdcRuleViolationTechMessage;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Configurator
{
    /// <summary>
    /// Details area listing the rule violations of the current device: all of them, only those
    /// that can be acknowledged, or only the others.
    /// </summary>
    public class CheckAreaViewModel : DetailsViewModelBase
    {
        public const string SubAppModuleId = "MDC.DD.CheckArea";

        private ConfiguratorCore _core;
        /// <summary>
        /// Starts as an empty list, so bindings never see null.
        /// </summary>
        private IEnumerable<RuleConstraintViolation> _violations = new List<RuleConstraintViolation>();
        /// <summary>
        /// All lists every violation without filtering.
        /// </summary>
        private ViolationTypes _violationType = ViolationTypes.All;

        public CheckAreaViewModel(ConfiguratorCore core) : base(SubAppModuleId)
        {
            _core = core;

            RegistEvents();
            Refresh();
        }

        /// <summary>
        /// Which violations are listed.
        /// </summary>
        public ViolationTypes ViolationType
        {
            get { return _violationType; }
            private set
            {
                _violationType = value;
                RaisePropertyChanged(() => ViolationType);
            }
        }

        public IEnumerable<RuleConstraintViolation> Violations
        {
            get { return _violations; }
            private set
            {
                _violations = value;
                RaisePropertyChanged(() => Violations);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            _core = null;
        }

        private void OnRuleConstraintViolationsRaised(IEnumerable<RuleConstraintViolation> violations)
        {
            // The violations passed in are not used; Refresh reads them again from the receiver
            // for the current device, so the chosen filter still applies.
            Refresh();
        }

        /// <summary>
        /// Reads the violations of the current device again and keeps those of the chosen kind.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();

            // Without a core (as after Dispose) or a current device, the list is emptied instead
            // of queried.
            if (_core?.CurrentDevice == null)
            {
                Violations = new List<RuleConstraintViolation>();
                return;
            }

            var violations = ServiceHelper.ViolationReceiver.GetRuleConstraintViolations(_core.CurrentDevice);
            // ViolationTypes.All, or any value not handled here, keeps the unfiltered list.
            switch (ViolationType)
            {
                case ViolationTypes.OnlyAcknowledgement:
                    violations = violations.Where(ServiceHelper.RuleViolationsInformationService.CanViolationAcknowledge);
                    break;
                case ViolationTypes.OnlyNormalRule:
                    violations = violations.Where(violation => !ServiceHelper.RuleViolationsInformationService.CanViolationAcknowledge(violation));
                    break;
            }

            // ToList runs the filter once here, so the service check is not repeated each time the
            // view enumerates the list.
            Violations = violations.ToList();
        }

        /// <summary>
        /// A <see cref="ViolationTypes"/> value chooses the violations to list; anything else keeps
        /// the current choice.
        /// </summary>
        public override void Refresh(object additionalInfos)
        {
            // Example: passing ViolationTypes.OnlyNormalRule switches the filter and relists.
            // Passing a string or null keeps the current kind but still refreshes.
            if (additionalInfos is ViolationTypes)
            {
                ViolationType = (ViolationTypes)additionalInfos;
            }

            Refresh();
        }

        internal override void RegistEvents()
        {
            base.RegistEvents();
            // Subscribed through RegistEvents in the constructor; UnregistEvents removes the same
            // handler.
            ServiceHelper.ViolationReceiver.RuleConstraintViolationsRaised += OnRuleConstraintViolationsRaised;
        }

        internal override void UnregistEvents()
        {
            base.UnregistEvents();
            ServiceHelper.ViolationReceiver.RuleConstraintViolationsRaised -= OnRuleConstraintViolationsRaised;
        }
    }
}
