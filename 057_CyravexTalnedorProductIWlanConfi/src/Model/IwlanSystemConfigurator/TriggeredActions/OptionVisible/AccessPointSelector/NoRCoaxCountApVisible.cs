using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;
using System.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.AccessPointSelector
{
    /// <summary>
    /// Sichtbarkeit der Selectionsbox 'NoRcoaxCountAp'.
    /// 
    /// NoRcoaxCountAp ist sichtbar wenn NeedRcoax mit False befüllt wird
    /// 
    /// </summary>
    internal class NoRCoaxCountApVisible : IwlanTriggeredActionBase
    {
        public NoRCoaxCountApVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) 
            : base(serviceWrapper, modelInitializer)
        {
        }


        public override IEnumerable<string> Triggers
        {
            get
            {
                // The count box depends on NeedRcoax alone.
                yield return "NeedRcoax";
            }
        }


        /// <summary>
        /// Sichtbarkeit der Selectionsbox 'NoRCoaxCountAp'
        /// die sichtbarkeit wird auf dem Datenmodell gesetzt wodurch die combobox automatisch nachzieht
        /// </summary>
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Only an explicit False shows the count box, and an unanswered NeedRcoax hides it.
            // RCoaxFrequency appears only on True, so the two boxes are never both visible for the
            // same answer.
            var needRcoaxModel      = IwlanStructureHelper.GetNeedRcoaxOption(model);
            var noRCoaxCountApModel = IwlanStructureHelper.GetNoRCoaxCountApOption(model);

            // Bei NeedRcoax ist False eingetragen --> NoRCoaxCountAp ist sichtbar
            noRCoaxCountApModel.Visible = needRcoaxModel.HasValue && false == needRcoaxModel.Value;
        }
    }
}
