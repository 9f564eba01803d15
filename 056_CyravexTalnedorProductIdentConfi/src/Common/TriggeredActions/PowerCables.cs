/*
 * Supplies the power-cable specifics for a connection block's cables. Each lookup takes the
 * connection block article number and asks the service wrapper for articles in a power-related
 * article group or for power cables. The composition is the power cable group found in the model.
 * The foreign 4-pin plug and the foreign preassembled power cable are offered only for blocks in
 * the Uses4PinPowerPlug group.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions
{
    using System.Collections.Generic;

    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Graph;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using Cyravex.Talnedor.Product.IdentConfigurator.Core;
    using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
    using Cyravex.Talnedor.Product.IdentConfigurator.ValueObjects;

    internal class PowerCables : ConnectionBlockCablesBase
    {
        public PowerCables(
            ServiceWrapper serviceWrapper,
            IModelInitializer modelInitializer,
            ISolutionGraph solutionGraph,
            Device currentDevice)
            : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
        {
        }

        /// <inheritdoc />
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "ConnectionBlockMlfb";
                yield return "PowerCableGroup";
                yield return "UsePreassembledCable";
            }
        }

        /// <summary>
        /// Accessories and plugs both come from GetArticlesOfArticleGroupForSingleArticle; the only
        /// difference is the group name, PowerCableAccessory here and PowerPlug in GetPlugs.
        /// </summary>
        protected override IEnumerable<string> GetAccessories(string connectionBlockMlfb)
        {
            return this.ServiceWrapper.GetArticlesOfArticleGroupForSingleArticle(
                connectionBlockMlfb,
                "PowerCableAccessory");
        }

        protected override UserSelectionConfiguratorComposition GetCableGroup(IGraph model)
        {
            return CommonStructureHelper.GetPowerCableGroup(model);
        }

        protected override IEnumerable<ForeignArticleData> GetForeignPlugs(string connectionBlockMlfb)
        {
            // This is an iterator, so the membership check runs only when the result is
            // enumerated, and again on every enumeration. A block outside the group yields an
            // empty sequence, not null.
            if (this.ServiceWrapper.IsMemberOfArticleGroup(
                    connectionBlockMlfb,
                    "Uses4PinPowerPlug"))
            {
                yield return CommonConstants.ForeignArticleDatas.PowerPlug4Pin;
            }
        }

        protected override IEnumerable<string> GetPlugs(string connectionBlockMlfb)
        {
            return this.ServiceWrapper.GetArticlesOfArticleGroupForSingleArticle(
                connectionBlockMlfb,
                "PowerPlug");
        }

        protected override IEnumerable<string> GetPreassembledCables(string connectionBlockMlfb)
        {
            // This is the same query as GetUnassembledCables except that the last argument is
            // true; the two overrides differ only in that flag.
            return this.ServiceWrapper.GetCablesForArticle(
                connectionBlockMlfb,
                "PowerCable",
                true);
        }

        protected override IEnumerable<string> GetUnassembledCables(string connectionBlockMlfb)
        {
            return this.ServiceWrapper.GetCablesForArticle(
                connectionBlockMlfb,
                "PowerCable",
                false);
        }

        protected override IEnumerable<ForeignArticleData> GetForeignPreassembledCables(string connectionBlockMlfb)
        {
            // It uses the same 4-pin membership test as GetForeignPlugs, so a block gets both the
            // foreign plug and the foreign preassembled cable, or neither.
            if (this.ServiceWrapper.IsMemberOfArticleGroup(
                    connectionBlockMlfb,
                    "Uses4PinPowerPlug"))
            {
                yield return CommonConstants.ForeignArticleDatas.PreassembledPowerCable;
            }
        }
    }
}
