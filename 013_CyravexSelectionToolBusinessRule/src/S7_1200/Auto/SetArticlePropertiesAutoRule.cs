using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.Rule.Interface;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Service;
using Cyravex.SelectionTool.Business.CalculationService;
using Cyravex.SelectionTool.Business.ProductService;
using Cyravex.Business.SelectionTool.CalculationService;
using Cyravex.SelectionTool.Business.Filters;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Business.Repositories;

namespace Cyravex.SelectionTool.Business.Rules.S7_1200.Auto
{
    public class SetArticlePropertiesAutoRule : BaseSetArticlePropertiesAutoRule
    {
        public override bool When()
        {
            if (!base.When()) return false;

            return IterateDevices(d => d.DeviceTypeId == "S7_1200");
        }

        public override void Then()
        {
            base.Then();
            // Records completion so AllAutoRulesCompletedRule can proceed.
            FactLocator.Insert(new RulePassedFact<SetArticlePropertiesAutoRule>(), this);
        }
    }
}
