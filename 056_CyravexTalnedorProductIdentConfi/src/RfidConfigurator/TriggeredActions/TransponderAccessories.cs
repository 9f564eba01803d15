/*
 * Rebuilds the transponder accessory list from the selected transponder article. GetMlfbs asks the
 * service wrapper for that article's accessory numbers. Execute then passes those numbers,
 * together with the list located in the model, to UpdateArticleList from the base class. When no
 * transponder is selected, an empty sequence is passed instead.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions
{
    using System.Linq;
    using System.Collections.Generic;
    using Core;
    using Cyravex.Graph;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using Helper;
    using IModelInitializer = Cyravex.Talnedor.Base.UserSelection.Engine.Core.IModelInitializer;

    internal class TransponderAccessories : IdentTriggeredActionBase
    {
        public TransponderAccessories(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get { yield return "TransponderMlfb"; }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // The accessory numbers are fetched before the list is located, and both are handed to
            // UpdateArticleList in one call.
            var mlfbs = GetMlfbs(model);
            var articleList = GetArticleList(model);
            UpdateArticleList(model, articleList, mlfbs);
        }

        private static UserSelectionConfiguratorList GetArticleList(IGraph model)
        {
            return RfidStructureHelper.GetTransponderAccessoryList(model);
        }

        private IEnumerable<string> GetMlfbs(IGraph model)
        {
            var option = RfidStructureHelper.GetTransponderMlfbOption(model);
            // Returns an empty sequence, never null, when the option has no value, so
            // UpdateArticleList always receives something it can enumerate.
            return option.HasValue ? ServiceWrapper.GetAccessories(option.Value) : Enumerable.Empty<string>();
        }
    }
}
