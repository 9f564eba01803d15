/*
 * Turns a saved runtime-options selection into article numbers with counts. It reads the
 * serialized graph path from the model's main page and picks the CPU article id if one is set,
 * else the panel article id. It loads the accessory type graph for that article and, if the graph
 * has the general setting node, sets that node and reruns the processor. It then replays the
 * stored path and groups the resulting article list. A missing path, a missing article id or an
 * invalid reader each yields an empty sequence rather than an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Base.ValueObjects.ModuleAccessories;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.RuntimeOptions.Core.ArticleActions
{
    internal class CreateArticles : IArticleAction
    {
        private readonly IAccessoryTypeService _accessoryTypeService;

        public CreateArticles(IAccessoryTypeService accessoryTypeService)
        {
            _accessoryTypeService = accessoryTypeService;
        }

        public IEnumerable<Tuple<string, int>> GetArticles(IGraph model)
        {
            UserSelectionConfiguratorOptionalString graphPathValuesOption = StructureHelper.GetGraphPathValues(model);
            if (!graphPathValuesOption.HasValue)
            {
                return Enumerable.Empty<Tuple<string, int>>();
            }
            string graphPathValuesString = graphPathValuesOption.Value;
            UserSelectionConfiguratorOptionalString cpuOption = StructureHelper.GetCpuMlfbOption(model);
            UserSelectionConfiguratorOptionalString panelOption = StructureHelper.GetPanelMlfbOption(model);
            if (cpuOption.HasValue || panelOption.HasValue)
            {
                string articleId;
                // The CPU value wins when both are set; the panel value is used only when no CPU
                // value exists.
                if (cpuOption.HasValue)
                {
                    articleId = cpuOption.Value;
                }
                else
                {
                    articleId = panelOption.Value;
                }
                IAccessoryTypeReader accessoriesTypeReader = _accessoryTypeService.GetAccessoryTypeReader(articleId);
                if (!accessoriesTypeReader.IsValid)
                {
                    return Enumerable.Empty<Tuple<string, int>>();
                }
                var provider = new AccessoryTypeItem(accessoriesTypeReader);
                IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPath = new GraphPathSerializer().Deserialize(graphPathValuesString);
                // The node is matched by exact name. If it is absent, the processor is not rerun
                // and the path is restored on the graph as loaded.
                var generalSettingNode = provider.AccessoryTypeReader.AccessoriesTypeGraph.Nodes.FirstOrDefault(n => n.Name == "Show_Only_RuntimeOptions") as IBusinessObject;
                if (generalSettingNode != null)
                {
                    ServiceLocator.Current.GetInstance<IConfigurationWizardService>().SetDefaultValue(generalSettingNode, true);
                    provider.AccessoryTypeReader.SimplyRunProcessor();
                }
                // Restoring comes after the processor run, so the replayed path is applied to the
                // updated graph.
                provider.RestoreSelection(graphPath);
                // Duplicates become counts: articles A, B, A give (A, 2) and (B, 1). The grouping
                // is deferred LINQ, so it runs only when the caller enumerates the result.
                return provider.GetArticles().GroupBy(article => article).Select(g => Tuple.Create(g.Key, g.Count()));
            }
            return Enumerable.Empty<Tuple<string, int>>();
        }
    }
}
