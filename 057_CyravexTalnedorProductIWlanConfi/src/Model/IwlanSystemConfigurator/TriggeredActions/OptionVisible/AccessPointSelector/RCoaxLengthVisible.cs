using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.AccessPointSelector
{
    /// <summary>
    /// Sichtbarkeit der Selectionsbox 'RCoaxLength' und 'RCoaxInjectPosition':
    /// 
    /// bei "RCoaxFrequency" = vorhanden --> rcoax ist Sichtbar 
    /// bei "RCoaxFrequency" = empty --> rcoax ist unsichtbar
    /// 
    /// </summary>
    internal class RCoaxLengthVisible : IwlanTriggeredActionBase
    {
        public RCoaxLengthVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) 
            : base(serviceWrapper, modelInitializer)
        {
        }


        public override IEnumerable<string> Triggers
        {
            get
            {
                // Both boxes depend only on the frequency option, so one trigger covers them.
                yield return "RCoaxFrequency";
            }
        }


        /// <summary>
        /// Sichtbarkeit der Selectionsbox 'RCoaxLength' und 'RCoaxInjectPosition' 
        /// die sichtbarkeit wird auf dem Datenmodell gesetzt wodurch die combobox automatisch nachzieht
        /// </summary>
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // The frequency value itself is never compared. Any chosen frequency shows both boxes,
            // but a hidden frequency hides them even if it still holds a value.
            var rCoaxFrequencyModel      = IwlanStructureHelper.GetRCoaxFrequencyOption(model);
            var rCoaxModel               = IwlanStructureHelper.GetRCoaxLengthOption(model);
            var rCoaxInjectPositionModel = IwlanStructureHelper.GetRCoaxInjectPositionOption(model);

            // rCoax und rcoaxInjectPositionModel ist bei "RCoaxFrequency" sichtbar & vorhanden
            rCoaxModel.Visible               = rCoaxFrequencyModel.Visible && rCoaxFrequencyModel.HasValue;
            // Length and inject position share one rule, so they always show and hide together.
            // Hiding the inject position also takes away a condition the splitter cable length box
            // needs.
            rCoaxInjectPositionModel.Visible = rCoaxFrequencyModel.Visible && rCoaxFrequencyModel.HasValue;            
        }
    }
}
