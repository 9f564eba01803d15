using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.S7_400;

namespace Cyravex.SelectionTool.Business.Rules.S7_400.Auto
{
    /// <summary>
    /// Regel überprüft, ob Artikeleigenschaften erhöht oder verringert werden müssen.
    /// Falls dies der Fall ist, erhöht oder verringert diese Regel z. B. die Anzahl der Slots auf einem Rack.
    /// </summary>
    public class SetArticlePropertiesAutoRule : BaseSetArticlePropertiesAutoRule
    {
        /// <summary>
        /// Only devices of type S7_400 qualify, and only after the base conditions hold; the S7_300
        /// rules use the same pattern with their own type id.
        /// </summary>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            
            return IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }

        /// <summary>
        /// The base class does the actual work first; the passed fact is what
        /// AllAutoRulesCompletedRule waits for.
        /// </summary>
        public override void Then()
        {
            base.Then();

            // Positiv bewerten.
            FactLocator.Insert(new RulePassedFact<SetArticlePropertiesAutoRule>(), this);
        }
    }
}
