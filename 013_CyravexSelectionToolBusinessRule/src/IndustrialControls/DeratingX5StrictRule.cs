using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Business.Rules.IndustrialControls
{
     /// <summary>
      ///     Rule to check device configuration for value x(5) but without acknowledgeable === strict rule.
      /// </summary>
    public class DeratingX5StrictRule : DeratingBaseRule
    {
        public DeratingX5StrictRule()
        {
            RuleType = "Error";
        }

        protected override string DeratingType
        {
            get { return "x(5)"; }
        }

       /// <summary>
       /// Strict x(5): an error only when a failsafe digital module is present and at least one of
       /// them is in the "Profisafe" article group.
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
                    //  sind Safe Digital Module aktiv und verbaut?
                    if (!HasDmf)
                    {
                        return true;
                    }

                    // ist ein ProfiSafe Digital Modul aktiv und verbaut?
                    if (GetFailsafeDigitalModules(Device, SolutionGraph).Any(item => ProductService.IsMemberOfArticleGroup(item.Mlfb, "Profisafe")))
                    {
                        return false;
                    }
                }

                // Every other case passes, including an x(5) match that has failsafe modules but
                // none in the Profisafe group.
                return true;
            }
    }
}
