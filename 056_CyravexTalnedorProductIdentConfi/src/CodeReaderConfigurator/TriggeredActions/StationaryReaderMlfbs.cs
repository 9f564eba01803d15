/*
 * Rebuilds the stationary reader order-number choices when the text, code or pattern
 * identification option changes. The candidates are the "ReaderMv420" group members, included only
 * when CodeReaderHelper allows them for the model, followed by all "ReaderMv440" group members.
 * The combined sequence goes to the option through the base class's
 * SetAvailableValuesAndTrySelectValue.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
    internal class StationaryReaderMlfbs : IdentTriggeredActionBase
    {
        public StationaryReaderMlfbs(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "IdentifyText";
                yield return "IdentifyCode";
                yield return "IdentifyPattern";
            }
        }

        public override void Execute(IGraph model, IEnumerable<Cyravex.Talnedor.Base.UserSelection.Engine.Model.UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var mlfbOption = CodeReaderStructureHelper.GetStationaryReaderMlfbOption(model);
            SetAvailableValuesAndTrySelectValue(mlfbOption, GetAvailableValues(model));
        }

        /// <summary>
        /// This is an iterator, so the article groups are queried only when the caller enumerates
        /// the result. Allowed "ReaderMv420" values always come first. For example, allowed members
        /// a and b with "ReaderMv440" member c give a, b, c, and when they are not allowed the
        /// result is just c.
        /// </summary>
        private IEnumerable<string> GetAvailableValues(IGraph model)
        {
            if (CodeReaderHelper.IsMv420Allowed(model))
            {
                var reader = ServiceWrapper.GetMembersOfArticleGroup("CodeReadingSystems", "ReaderMv420");
                foreach (var value in reader)
                {
                    yield return value;
                }
            }

            var mv440Values = ServiceWrapper.GetMembersOfArticleGroup("CodeReadingSystems", "ReaderMv440");
            foreach (var value in mv440Values)
            {
                yield return value;
            }
        }
    }
}
