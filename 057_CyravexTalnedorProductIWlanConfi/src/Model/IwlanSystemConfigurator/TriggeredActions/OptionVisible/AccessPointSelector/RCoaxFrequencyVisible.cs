using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;
using System.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.AccessPointSelector
{
    /// <summary>
    /// Sichtbarkeit der Selectionsbox 'RCoaxFrequency':
    ///
    /// bei "NeedRcoax" = True --> rCoaxFrequency ist Sichtbar 
    /// bei "NeedRcoax" = null|False --> rCoaxFrequency ist unsichtbar
    /// 
    /// </summary>
    internal class RCoaxFrequencyVisible : IwlanTriggeredActionBase
    {
        public RCoaxFrequencyVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) 
            : base(serviceWrapper, modelInitializer)
        {
        }


        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "NeedRcoax";
            }
        }


        /// <summary>
        /// Sichtbarkeit der Selectionsbox 'RCoaxFrequency' 
        /// die sichtbarkeit wird auf dem Datenmodell gesetzt wodurch die combobox automatisch nachzieht
        /// </summary>
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // An unanswered NeedRcoax hides the frequency box just like False. Only an explicit
            // True shows it, and that in turn lets length and inject position appear once a
            // frequency is picked.
            var needRcoaxModel      = IwlanStructureHelper.GetNeedRcoaxOption(model);
            var rCoaxSelectionModel = IwlanStructureHelper.GetRCoaxFrequencyOption(model);

            // fehlende Optionen werden ignoriert
            if (null == needRcoaxModel || null == rCoaxSelectionModel)
            {
                // When either option is missing, the rule does nothing and the frequency box keeps
                // its previous visibility.
                return;
            }

            // rCoaxSelection in Abhängigkeit von NeedRcoax aktiv
            rCoaxSelectionModel.Visible = needRcoaxModel.HasValue && needRcoaxModel.Value;           
        }
    }
}
