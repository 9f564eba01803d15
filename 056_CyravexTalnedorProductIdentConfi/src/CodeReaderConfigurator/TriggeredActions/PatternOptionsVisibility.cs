/*
 * When "IdentifyPattern" changes, shows the minimum structure size option and the pattern software
 * list only if the identify-pattern option is visible and set to true. Only while the list is
 * shown is it refilled, in order, with the "PatGenius" members of "CodeReadingSystems". It follows
 * the same pattern as the verification and text visibility actions.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
    internal class PatternOptionsVisibility : IdentTriggeredActionBase
    {
        public PatternOptionsVisibility(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "IdentifyPattern";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var identifyPatternOption = CodeReaderStructureHelper.GetIdentifyPatternOption(model);
            var isVisible = identifyPatternOption.Visible && identifyPatternOption.ValueIsEqualTo(true);
            CodeReaderStructureHelper.GetMinStructureSizePatternMatchingOption(model).Visible = isVisible;
            var listSoftwarePattern = CodeReaderStructureHelper.GetSoftwarePatternList(model);
            listSoftwarePattern.Visible = isVisible;
            // A hidden pattern software list is not refilled and keeps its previous entries.
            if (isVisible)
            {
                var pattern = ServiceWrapper.GetMembersOfArticleGroup("CodeReadingSystems", "PatGenius");
                UpdateOrderedArticleList(model, listSoftwarePattern, pattern);
            }
        }
    }
}
