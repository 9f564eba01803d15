/*
 * Shows or hides the code-verification settings whenever the option behind the "IdentifyCode"
 * trigger changes. One flag drives the code point size verification option, the code quality
 * verification option and the verification software list together. The flag is true only when the
 * identify-code option is both visible and set to true. Only when the flag is true is the software
 * list refilled, from the "VeriGenius" members of the "CodeReadingSystems" article group.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
    internal class CodeVerificationOptionsVisibility : IdentTriggeredActionBase
    {
        public CodeVerificationOptionsVisibility(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "IdentifyCode";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var identifyCodeOption = CodeReaderStructureHelper.GetIdentifyCodeOption(model);
            // Checking Visible as well as the value means a leftover true on a hidden
            // identify-code option still hides everything below it.
            var isVisible = identifyCodeOption.Visible && identifyCodeOption.ValueIsEqualTo(true);
            CodeReaderStructureHelper.GetCodePointSizeVerificationOption(model).Visible = isVisible;
            CodeReaderStructureHelper.GetCodeQualityVerificationOption(model).Visible = isVisible;
            var listSoftwareVerification = CodeReaderStructureHelper.GetSoftwareVerificationList(model);
            listSoftwareVerification.Visible = isVisible;
            // The list is refreshed only while it is shown, so a hidden list keeps whatever
            // entries it last had.
            if (isVisible)
            {
                var verification = ServiceWrapper.GetMembersOfArticleGroup("CodeReadingSystems", "VeriGenius");
                UpdateOrderedArticleList(model, listSoftwareVerification, verification);
            }
        }
    }
}
