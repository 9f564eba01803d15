/*
 * Supplies the hybrid-cable article sources that ConnectionBlockCablesBase works with, and is
 * re-run when the connection block, the hybrid cable group or the preassembled choice changes.
 * Every lookup is keyed by the connection block's article number and goes through ServiceWrapper,
 * with the article group or cable kind fixed to the hybrid variants. Plugs and accessories come
 * from article groups, cables from the cable query, and foreign plugs are empty.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.ValueObjects;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions {
  internal class HybridCables : ConnectionBlockCablesBase {
    public HybridCables(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice) : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice) { }
    public override IEnumerable<string> Triggers {
      get {
        yield return "ConnectionBlockMlfb";
        yield return "HybridCableGroup";
        yield return "UsePreassembledCable";
      }
    }
    /// <summary>
    /// Accessories are the HybridCableAccessory group members tied to the given connection block.
    /// </summary>
    protected override IEnumerable<string> GetAccessories(string connectionBlockMlfb) {
      return ServiceWrapper.GetArticlesOfArticleGroupForSingleArticle(connectionBlockMlfb, "HybridCableAccessory");
    }
    protected override UserSelectionConfiguratorComposition GetCableGroup(IGraph model) {
      return CommonStructureHelper.GetHybridCableGroup(model);
    }
    protected override IEnumerable<ForeignArticleData> GetForeignPlugs(string connectionBlockMlfb) {
      // currently there are no foreign hybrid plugs
      yield break;
    }
    protected override IEnumerable<string> GetPlugs(string connectionBlockMlfb) {
      return ServiceWrapper.GetArticlesOfArticleGroupForSingleArticle(connectionBlockMlfb, "HybridPlug");
    }
    /// <summary>
    /// Preassembled and unassembled cables come from the same query for HybridCable and differ only
    /// in the final flag, true for preassembled.
    /// </summary>
    protected override IEnumerable<string> GetPreassembledCables(string connectionBlockMlfb) {
      return ServiceWrapper.GetCablesForArticle(connectionBlockMlfb, "HybridCable", true);
    }
    protected override IEnumerable<string> GetUnassembledCables(string connectionBlockMlfb) {
      return ServiceWrapper.GetCablesForArticle(connectionBlockMlfb, "HybridCable", false);
    }
  }
}
