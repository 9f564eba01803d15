/*
 * Supplies the communication-cable details to the shared connection-block cable logic in its base
 * class. It states which option changes re-trigger that logic and how its cable group is found in
 * the model. It also states which plugs, accessories and cables belong to a given connection block
 * article number. Each lookup goes through the service wrapper, keyed by the connection block
 * article and a fixed communication article group or cable type.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.ValueObjects;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions
{
    internal class CommunicationCables : ConnectionBlockCablesBase
    {
        public CommunicationCables(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice)
            : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
        {
        }

        /// <summary>
        /// Re-runs when the connection block article, the communication cable group or the
        /// preassembled-cable choice changes.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "ConnectionBlockMlfb";
                yield return "CommunicationCableGroup";
                yield return "UsePreassembledCable";
            }
        }

        protected override IEnumerable<string> GetAccessories(string connectionBlockMlfb)
        {
            return ServiceWrapper.GetArticlesOfArticleGroupForSingleArticle(connectionBlockMlfb, "CommunicationCableAccessory");
        }

        protected override UserSelectionConfiguratorComposition GetCableGroup(Cyravex.Graph.IGraph model)
        {
            return CommonStructureHelper.GetCommunicationCableGroup(model);
        }

        /// <summary>
        /// Yields an empty sequence, so no foreign plugs are offered for communication cables.
        /// </summary>
        protected override IEnumerable<ForeignArticleData> GetForeignPlugs(string connectionBlockMlfb)
        {
            yield break;
        }

        protected override IEnumerable<string> GetPlugs(string connectionBlockMlfb)
        {
            return ServiceWrapper.GetArticlesOfArticleGroupForSingleArticle(connectionBlockMlfb, "CommunicationPlug");
        }

        /// <summary>
        /// Uses the same cable type query as the unassembled lookup below; only the final flag,
        /// true here and false there, tells the two sets apart.
        /// </summary>
        protected override IEnumerable<string> GetPreassembledCables(string connectionBlockMlfb)
        {
            return ServiceWrapper.GetCablesForArticle(connectionBlockMlfb, "CommunicationCable", true);
        }

        protected override IEnumerable<string> GetUnassembledCables(string connectionBlockMlfb)
        {
            return ServiceWrapper.GetCablesForArticle(connectionBlockMlfb, "CommunicationCable", false);
        }
    }
}
