/*
 * Fills the accessory page's five article lists whenever the configurator or the selected device
 * changes. It loads the IWLAN articles of type "A" once and passes them to per-list selectors.
 * Each selector starts from a fixed set of article numbers, adds catalogue matches, removes
 * excluded numbers and sorts the result. UpdateArticleList then resizes each list to match, hides
 * it when empty, and writes one article number per row. A row's count is reset only when its
 * article changes.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions
{
    internal class InitializeAccessoryPage : IwlanTriggeredActionBase
    {
        /// <summary>
        /// Any article whose number contains this text counts as an RCoax accessory in
        /// GetRcoaxAccessories.
        /// </summary>
        private const string RcoaxAccessoryBaseMlfb = "6GK5798-8M";

        public InitializeAccessoryPage(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        /// <summary>
        /// Runs on configurator start and whenever the device selection changes.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "IwlanConfigurator";
                yield return "Device";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Materialised once so the five selectors share one catalogue query instead of
            // repeating it.
            var allArticles = ServiceWrapper.ProductService.GetArticlesForDeviceType("IWLAN").Where(article => ServiceWrapper.ProductService.GetArticleType(article) == "A").ToList();

            // Cable Accessory
            UpdateArticleList(model, IwlanStructureHelper.GetCableAccessoryListFromPage(model), GetCables(allArticles));

            // Small Part Accessory
            UpdateArticleList(model, IwlanStructureHelper.GetSmallPartAccessoryListFromPage(model), GetSmallSparts());

            // RCoax Accessory
            UpdateArticleList(model, IwlanStructureHelper.GetRcoaxAccessoryListFromPage(model), GetRcoaxAccessories(allArticles));

            // C-Plug Accessory
            UpdateArticleList(model, IwlanStructureHelper.GetPlugsListFromPage(model), GetPlugs(allArticles));

            // Power Supply
            UpdateArticleList(model, IwlanStructureHelper.GetPowerSupplyAccessoryListFromPage(model), GetPowerSupplys(allArticles));
        }

        /// <summary>
        /// Fixed cable numbers plus every catalogue article in the "Cable" group, minus three
        /// excluded numbers.
        /// </summary>
        private IEnumerable<string> GetCables(List<string> allArticles)
        {
            var cables = new List<string> { "6XV1875-2A", "6XV1875-2D" };
            cables.AddRange(allArticles.Where(article => ServiceWrapper.ProductService.IsMemberOfArticleGroup(article, "Cable")));
            cables.Remove("6XV1812-8A");
            cables.Remove("6XV1840-2AH10");
            cables.Remove("6XV1878-2A");
            // Sorting keeps row i bound to the same article across runs, so UpdateArticleList
            // leaves existing counts alone when the catalogue is unchanged.
            cables.Sort();

            return cables;
        }

        private IEnumerable<string> GetPlugs(List<string> allArticles)
        {
            var plugs = new List<string> { "6GK5907-8PA00", "6GK5907-4PA00", "6GK5907-0PA00" };
            plugs.AddRange(allArticles.Where(article => ServiceWrapper.ProductService.IsMemberOfArticleGroup(article, "CPlug")));
            plugs.Remove("6AG1900-0AB00-7AA0");
            plugs.Sort();

            return plugs;
        }

        private IEnumerable<string> GetPowerSupplys(List<string> allArticles)
        {
            var powerSupplys = new List<string>();
            powerSupplys.AddRange(allArticles.Where(article => ServiceWrapper.ProductService.IsMemberOfArticleGroup(article, "PowerSupply")));
            powerSupplys.Remove("6EP1332-5BA00");
            powerSupplys.Sort();

            return powerSupplys;
        }

        /// <summary>
        /// Selects by substring of RcoaxAccessoryBaseMlfb rather than by article group, plus two
        /// fixed numbers.
        /// </summary>
        private IEnumerable<string> GetRcoaxAccessories(List<string> allArticles)
        {
            var filtered = new List<string> { "6GK1901-1PH00", "6GK5798-0CN00-0AA0" };
            filtered.AddRange(allArticles.Where(article => article.Contains(RcoaxAccessoryBaseMlfb)));
            // These two numbers appear in GetSmallSparts instead, so they show up on the
            // small-part list rather than on both.
            filtered.Remove("6GK5798-8ML00-0AB3");
            filtered.Remove("6GK5798-8MG00-0AA0");
            filtered.Sort();

            return filtered;
        }

        /// <summary>
        /// A fixed list that ignores the catalogue, so this list is always visible and always has
        /// the same thirteen rows.
        /// </summary>
        private IEnumerable<string> GetSmallSparts()
        {
            return new List<string> { "6GK5798-8MG00-0AA0", "6GK5798-8ML00-0AB3", // RCoax-Accessory
                "6GK1907-0DC10-6AA3", "6GK5795-1TN00-1AA0", "6GK5795-1TR10-0AA6", "6GK5798-2LP00-2AA6", "6GK5798-2LP10-2AA6", // Accessory
                "6GK5798-0SN00-0EA0", "6GK5798-0CP00-1AA0", "6GK5798-0AP00-4CA0", "6GK5798-2PP00-2AA6", "6GK5798-0PT00-2AA0", "6GK5798-1CS00-4AA0" }; // SmallParts
        }

        /// <summary>
        /// Makes the list's rows equal the given article numbers in order; the list is hidden when
        /// there are none.
        /// </summary>
        protected void UpdateArticleList(IGraph model, UserSelectionConfiguratorList articleList, IEnumerable<string> mlfbs)
        {
            // Materialised once because the sequence is counted, checked for emptiness and
            // indexed.
            IList<string> filteredArticles = mlfbs as IList<string> ?? mlfbs.ToList();
            bool visible = filteredArticles.Any();
            articleList.Visible = visible;
            // Must run before reading the children: indexing articles[i] below assumes the resize
            // produced exactly filteredArticles.Count elements.
            UserSelectionConfiguratorListHelper.UpdateCount(model, articleList, filteredArticles.Count, ModelInitializer);

            List<UserSelectionConfiguratorListElement> articles = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, articleList).ToList();

            for (int i = 0; i < filteredArticles.Count; i++)
            {
                UserSelectionConfiguratorOptionalString mlfbOption = IwlanStructureHelper.GetArticleMlfbOption(model, articles[i]);
                // Only a changed row is rewritten and has its count reset; for example going from
                // [X, Y] to [X, Z] keeps row 0's count and clears row 1's.
                if (!mlfbOption.ValueIsEqualTo(filteredArticles[i]))
                {
                    mlfbOption.Value = filteredArticles[i];
                    var countOption = IwlanStructureHelper.GetArticleCountOption(model, articles[i]);

                    if (null != countOption)
                    {
                        ModelInitializer.ClearSelection(model, countOption);
                    }
                }
            }
        }
    }
}
