/*
 * Narrows the article-number choice to the device type the user picked, running whenever the panel
 * type or control device type option changes. Execute checks the panel type first. If it has a
 * value and is visible, the panel article option is shown, the CPU article option hidden, and its
 * values limited to "Panel" group members that offer the "RuntimeOptions" module and match the
 * chosen product type. Otherwise a visible control device type with a value does the same for CPU
 * articles drawn from the "RuntimeOptions" group. With neither, both article options are hidden.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.ServiceLocation;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.RuntimeOptions.Core.TriggeredActions
{
    internal class ShowArticlesOfSelectedType : TriggeredActionBase
    {
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "ControlDeviceType";
                yield return "PanelType";
            }
        }

        private void CpuTypeOption(UserSelectionConfiguratorOptionalString cpuMlfbOption, UserSelectionConfiguratorOptionalString panelMlfbOption, UserSelectionConfiguratorOptionalString controlDeviceTypeOption)
        {
            cpuMlfbOption.Visible = true;
            panelMlfbOption.Visible = false;
            string cpuType = controlDeviceTypeOption.Value;
            IEnumerable<string> runtimeCpuArticles = ServiceLocator.Current.GetInstance<IGroupService>().GetGroupMembers("RuntimeOptions");
            IProductService productService = ServiceLocator.Current.GetInstance<IProductService>();
            // Only the first device type of each article is compared. An article with no device
            // types gives null and never matches.
            List<string> articlesOfType = runtimeCpuArticles
                .Where(runtimeCpu => productService.GetDeviceTypesForArticle(runtimeCpu).FirstOrDefault()?.ProductType == cpuType)
                .ToList();

            // OrderBy on a bool puts false before true, so articles outside the "Siplus" group
            // come first. The sort is stable, so the group order is otherwise kept: A(Siplus), B,
            // C gives B, C, A.
            articlesOfType = articlesOfType.OrderBy(cpu => productService.IsMemberOfArticleGroup(cpu, "Siplus")).ToList();
            SetAvailableValuesAndTrySelectValue(cpuMlfbOption, articlesOfType);
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString panelOption = StructureHelper.GetPanelTypeOption(model);
            UserSelectionConfiguratorOptionalString runtimeOption = StructureHelper.GetControlDeviceTypeOption(model);
            UserSelectionConfiguratorOptionalString panelMlfb = StructureHelper.GetPanelMlfbOption(model);
            UserSelectionConfiguratorOptionalString cpuMlfb = StructureHelper.GetCpuMlfbOption(model);
            // Panel type takes priority when both type options are visible and set.
            if (panelOption.HasValue && panelOption.Visible)
            {
                PanelTypeOption(panelMlfb, cpuMlfb, panelOption);
                return;
            }

            if (runtimeOption.HasValue && runtimeOption.Visible)
            {
                CpuTypeOption(cpuMlfb, panelMlfb, runtimeOption);
                return;
            }
            cpuMlfb.Visible = false;
            panelMlfb.Visible = false;
        }

        private List<string> GetRuntimeArticles(List<string> allArticles)
        {
            // Keeps an article only if the module list from the product application service
            // contains "RuntimeOptions". The service is resolved again for each article.
            return allArticles.Where(article => ServiceLocator.Current.GetInstance<IProductApplicationService>().GetModules(article, false).Contains("RuntimeOptions")).ToList();
        }

        protected override bool IsPrefered(string id)
        {
            return false;
        }

        private void PanelTypeOption(UserSelectionConfiguratorOptionalString panelMlfbOption, UserSelectionConfiguratorOptionalString cpuMlfbOption, UserSelectionConfiguratorOptionalString panelTypeOption)
        {
            panelMlfbOption.Visible = true;
            cpuMlfbOption.Visible = false;
            string panelType = panelTypeOption.Value;
            List<string> panels = ServiceLocator.Current.GetInstance<IGroupService>().GetGroupMembers("Panel").ToList();
            List<string> runtimePanels = GetRuntimeArticles(panels);
            IProductService productService = ServiceLocator.Current.GetInstance<IProductService>();
            // Left as a deferred query, so the filter runs when
            // SetAvailableValuesAndTrySelectValue enumerates it.
            IEnumerable<string> panelArticles = runtimePanels
                .Where(runtimePanel => productService.GetDeviceTypesForArticle(runtimePanel).FirstOrDefault()?.ProductType == panelType);
            SetAvailableValuesAndTrySelectValue(panelMlfbOption, panelArticles);
        }
    }
}
