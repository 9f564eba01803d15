/*
 * Fills the three internal RCoax cable-length texts, for AP, bushing and LP, whenever the inject
 * position option is the trigger. The inject position chooses whether the word "cable" or
 * "splitter" is used. That word is inserted only for German and English; other languages get the
 * texts unchanged. Nothing is written when the inject position option is missing or has no value.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.AccessPointSelector
{
    using Cyravex.Talnedor.Base.UserSelection.Engine.Core;

    internal class SetInternalRcoaxText : IwlanTriggeredActionBase
    {
        /// <summary>
        /// These two ids give the word that is inserted into the length texts, chosen by inject
        /// position.
        /// </summary>
        private const string Cable = "IwlanConfigurator.AccessPoint.RCoaxCable";
        private const string Splitter = "IwlanConfigurator.AccessPoint.RCoaxSplitter";

        /// <summary>
        /// Ids of the length texts; for de and en they are used as format strings that take the
        /// cable or splitter word.
        /// </summary>
        private const string ApTextIds = "IwlanConfigurator.AccessPoint.RCoaxApAntennaCableLength";
        private const string BushingTextIds = "IwlanConfigurator.AccessPoint.RCoaxBushingAntennaCableLength";
        private const string LpTextIds = "IwlanConfigurator.AccessPoint.RCoaxLpAntennaCableLength";

        public SetInternalRcoaxText(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get { yield return "RCoaxInjectPosition"; }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var rCoaxInjectOption = IwlanStructureHelper.GetRCoaxInjectPositionOption(model);

            // Leaves the three texts as they were when no inject position is chosen.
            if (rCoaxInjectOption == null || !rCoaxInjectOption.HasValue)
            {
                return;
            }

            // Only the End position selects the cable word; every other value selects the splitter
            // word.
            var injectPosEnd = rCoaxInjectOption.Value == "IwlanConfigurator.AccessPointSelector.RCoaxInjectPosition.End";

            var splitterOrCable = this.ServiceWrapper.TextAppComponent.GetText(injectPosEnd ? Cable : Splitter);

            var apTextOption = IwlanStructureHelper.GetRCoaxInternalTextOption(model, "Ap");
            var bushingTextOption = IwlanStructureHelper.GetRCoaxInternalTextOption(model, "Bushing");
            var lpTextOption = IwlanStructureHelper.GetRCoaxInternalTextOption(model, "Lp");

            var languageCode = this.ServiceWrapper.LocaleAppComponent.CurrentCulture.TwoLetterISOLanguageName;
            // Example: with the culture set to de and position End, each of the three texts is its
            // length text formatted with the cable text. With fr, the cable or splitter word is
            // not used at all.
            if (languageCode == "de" || languageCode == "en")
            {
                apTextOption.Value = string.Format(this.ServiceWrapper.TextAppComponent.GetText(ApTextIds), splitterOrCable);
                bushingTextOption.Value = string.Format(this.ServiceWrapper.TextAppComponent.GetText(BushingTextIds), splitterOrCable);
                lpTextOption.Value = string.Format(this.ServiceWrapper.TextAppComponent.GetText(LpTextIds), splitterOrCable);
            }
            else
            {
                // The texts are used as returned, without inserting the cable or splitter word.
                apTextOption.Value = this.ServiceWrapper.TextAppComponent.GetText(ApTextIds);
                bushingTextOption.Value = this.ServiceWrapper.TextAppComponent.GetText(BushingTextIds);
                lpTextOption.Value = this.ServiceWrapper.TextAppComponent.GetText(LpTextIds);
            }
        }
    }
}
