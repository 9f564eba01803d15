using System;
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Attribute;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    /// <summary>
    /// Verifies if the failsafe motorstater base unit is correct, otherwise its changed
    /// </summary>
    [Rule(
        RuleData.RuleGroup.RuleGroup3,
        ignorableOnce: false,
        ignorableForever: false,
        order: 310)]
    public class FailsafeMotorstarterBaseUnitRecommendationRule : BaseMotorStarterRuleEt200Sp, IRuleConstraintViolationCorrection, IAcknowledgebalRule
    {
        private const string PmeConfiguration = "Rules.ET200_SP.FailsafeMotorstarterBaseUnitRecommendationRule.Configuration.Pme";
        private const string FdqConfiguration = "Rules.ET200_SP.FailsafeMotorstarterBaseUnitRecommendationRule.Configuration.Fdq";

        /// <summary>
        /// Init
        /// </summary>
        public FailsafeMotorstarterBaseUnitRecommendationRule()
        {
            RuleType = "Warning";
        }

        /// <summary>
        /// Set while the device is checked; Correct looks up the base unit from the violation.
        /// </summary>
        private Article BaseUnitArticle { get; set; }

        private string CorrectBaseUnitMlfb { get; set; }
        
        /// <summary>
        /// Replaces the base unit of the failsafe motor starter by the recommended one.
        /// </summary>
        /// <param name="violation"></param>
        /// <returns></returns>
        public bool Correct(RuleConstraintViolation violation)
        {
            if (violation == null)
            {
                throw new Exception("violation is null");
            }

            var violationModule = violation.Object as Module;
            var baseUnit = null == violationModule ? null : ArticleHelper.GetDirectArticles(SolutionGraph, violationModule).FirstOrDefault(IsMotorStarterBaseUnit);
            var recommendation = violation.InvolvedObjects?.OfType<Article>().FirstOrDefault();

            if (null == baseUnit)
            {
                throw new Exception("NoBaseUnit");
            }

            if (null == recommendation || string.IsNullOrEmpty(recommendation.Mlfb))
            {
                throw new Exception("No correction mlfb");
            }
            // Only the order number of the existing base unit changes; the article itself stays in
            // the graph where it is.
            baseUnit.Mlfb = recommendation.Mlfb;
            return true;
        }

        private bool IsFailsafe(Module article)
        {
            return ProductService.IsMemberOfArticleGroup(article.Mlfb, "Failsafe");
        }

        private bool IsFailsafeDigitalOutput(Module article)
        {
            // Only a module that is both in the DigitalOutput group and fail-safe selects the
            // MS 6 base unit.
            if (!ProductService.IsMemberOfArticleGroup(article.Mlfb, "DigitalOutput"))
            {
                return false;
            }
            return IsFailsafe(article);
        }

        private bool IsMotorstarter(Module article)
        {
            return ProductService.IsMemberOfArticleGroup(article.Mlfb, "MotorStarter");
        }

        private bool IsMotorStarterBaseUnit(Article article)
        {
            return ProductService.IsMemberOfArticleGroup(article.Mlfb, "MotorStarterBaseUnit");
        }

        private bool IsPowerModuleElectronic(Module article)
        {
            return ProductService.IsMemberOfArticleGroup(article.Mlfb, "PowermoduleElectronic");
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            Module module = null;
            string recommendedBaseUnit = null;
            string configurationText = null;

            // Modules are scanned in rack order, so the recommendation is decided by the last
            // power module or digital output module seen before the first fail-safe motor starter;
            // modules after it are never looked at.
            foreach (var mod in DeviceHelper.GetModulesPluggedInRacks(SolutionGraph, device))
            {
                if (IsMotorstarter(mod) && IsFailsafe(mod))
                {
                    module = mod;
                    // Stopping here keeps later modules from changing the recommendation that was
                    // chosen for this motor starter.
                    break; // Stop because MS FS is found else a MS FS FI shouldn't get overwritten
                }
                // The power module check comes first, so a module in both groups leads to the MS 4
                // recommendation.
                if (IsPowerModuleElectronic(mod))
                {
                    recommendedBaseUnit = "3RK1908-0AP00-0CP0"; // BU type MS 4
                    configurationText = PmeConfiguration;
                }
                else if (IsFailsafeDigitalOutput(mod))
                {
                    recommendedBaseUnit = "3RK1908-0AP00-0EP0"; // BU type MS 6
                    configurationText = FdqConfiguration;
                }
            }

            // No violation is raised unless a fail-safe motor starter was found and it was
            // preceded by a module that selects a base unit.
            if (null == module || null == recommendedBaseUnit)
            {
                return;
            }

            var article = ArticleHelper.GetDirectArticles(
                SolutionGraph, module).ToList();

            // If the recommended base unit is already among the motor starter's direct articles,
            // the configuration is accepted as it is.
            if (article.Any(a => a.Mlfb == recommendedBaseUnit))
            {
                return;
            }

            // This can be null when no motor starter base unit is attached; Correct then throws
            // instead of changing anything.
            BaseUnitArticle = article.FirstOrDefault(IsMotorStarterBaseUnit);

            TriggerViolation(device, module, configurationText, recommendedBaseUnit);

            // This value and BaseUnitArticle hold the state of the most recent violation only;
            // Correct reads its data from the violation itself.
            CorrectBaseUnitMlfb = recommendedBaseUnit;
        }

        public override void Then()
        {
            base.Then();
            // The fact inserted here is typed for this rule.
            FactLocator.Insert(new RulePassedFact<FailsafeMotorstarterBaseUnitRecommendationRule>(), this);
        }

        private void TriggerViolation(Device device, Module module, string configurationText, string baseUnitRecommendation)
        {
            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Parent = device,
                Object = module,
                Rule = this,
                InvolvedObjects = new object[]
                {
                    new TextId(configurationText, TextId.TextTypes.ProductText),
                    new Article(baseUnitRecommendation)
                }
            });
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // Only devices whose type id is exactly "ET200_SP" are checked.
            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
