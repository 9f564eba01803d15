using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.IndustrialControls
{
    /// <summary>
    ///     Rule to check device configuration for value x(4) but without acknowledgeable === strict rule.
    /// </summary>
    public class DeratingX4StrictRule : DeratingBaseRule
    {
        public DeratingX4StrictRule()
        {
            RuleType = "Error";
        }

       /// <summary>
       /// Strict version: the x(4) match is an error only when a failsafe digital module is
       /// present.
       /// </summary>
       protected override bool CheckConfiguration()
            {
                if (!NotSupportedConfigurations.Any())
                {
                    return true;
                }

                //  die aktuell gelten Einstellungen
                var currentConfigurations = NotSupportedConfigurations.Where(IsCurrentNotAllowed);

                if (!currentConfigurations.Any())
                {
                    return true;
                }

                // sind die aktuell gelegenen Einstellungen gültig?
                if (currentConfigurations.Any(config => config.NotSupported.Equals(DeratingType)))
                {
                    // sind Safe Digital Module aktiv und verbaut?
                    if (!HasDmf)
                    {
                        // Without a failsafe digital module the x(4) match is accepted here and
                        // left to the Info rule.
                        return true;
                    }

                    return false;
                }

                return true;
            }

        protected override string DeratingType
        {
            get { return "x(4)"; }
        }
    }
}
