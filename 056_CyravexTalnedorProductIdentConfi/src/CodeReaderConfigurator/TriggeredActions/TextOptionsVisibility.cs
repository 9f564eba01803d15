/*
 * Reacts to changes of the identify-text and special-text options. When identify-text is visible
 * and set to true, it shows the text size option, the text quality option, the special-text option
 * and the text software list; otherwise it hides all four. While shown, the software list is
 * filled from "TextGeniusPlus" if special text is also set to true, or from "TextGenius"
 * otherwise. Both groups are within "CodeReadingSystems".
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
    internal class TextOptionsVisibility : IdentTriggeredActionBase
    {
        public TextOptionsVisibility(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "IdentifyText";
                yield return "SpecialText";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var identifyTextOption = CodeReaderStructureHelper.GetIdentifyTextOption(model);
            var isVisible = identifyTextOption.Visible && identifyTextOption.ValueIsEqualTo(true);

            CodeReaderStructureHelper.GetTextSizeOption(model).Visible = isVisible;
            CodeReaderStructureHelper.GetCodeQualityTextOption(model).Visible = isVisible;
            var specialTextOption = CodeReaderStructureHelper.GetSpecialTextOption(model);
            // Visible is assigned here before it is read below, so inside the visible branch it is
            // always true and only the special-text value picks the group.
            specialTextOption.Visible = isVisible;
            var listSoftwareText = CodeReaderStructureHelper.GetSoftwareTextList(model);
            listSoftwareText.Visible = isVisible;
            if (isVisible)
            {
                // For example, with identify-text true and special text true the list gets
                // "TextGeniusPlus". With special text false or unset it gets "TextGenius".
                if (specialTextOption.Visible && specialTextOption.ValueIsEqualTo(true))
                {
                    var textPlus = ServiceWrapper.GetMembersOfArticleGroup("CodeReadingSystems", "TextGeniusPlus");
                    UpdateOrderedArticleList(model, listSoftwareText, textPlus);
                }
                else
                {
                    var text = ServiceWrapper.GetMembersOfArticleGroup("CodeReadingSystems", "TextGenius");
                    UpdateOrderedArticleList(model, listSoftwareText, text);
                }
            }
        }
    }
}
