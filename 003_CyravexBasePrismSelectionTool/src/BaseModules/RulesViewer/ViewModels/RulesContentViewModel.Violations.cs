using System.Linq;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer.ViewModels
{
    public partial class RulesContentViewModel
    {
        /// <summary>
        /// Violations given from outside are kept as they are; otherwise they are read again from
        /// the violation receiver, for the identifiable or, without one, all of them.
        /// </summary>
        private void InitConstraintViolations()
        {
            if (ShowRuleFromOutside)
            {
                return;
            }

            _constraintViolations = (_identifiable == null
                ? _violationReceiver.RuleConstraintViolations
                : _violationReceiver.GetRuleConstraintViolations(_identifiable)).ToList();
        }
    }
}
