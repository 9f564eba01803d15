using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;
using System.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.AccessPointSelector
{
    /// <summary>
    /// Sichtbarkeit der Selectionsbox 'RCoaxCabinetBushing':
    /// 
    /// sichtbar bei "NeedRcoax" = True und gewaehltem, sichtbarem AccessPoint,
    /// wenn zusaetzlich AccessPointPlacement "Cabinet" gewaehlt ist oder NeedEec sichtbar und befuellt ist.
    /// 
    /// </summary>
    internal class RCoaxCabinetBushingVisible : IwlanTriggeredActionBase
    {
        public RCoaxCabinetBushingVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) 
            : base(serviceWrapper, modelInitializer)
        {
        }


        /// <summary>
        /// Option names this rule reacts to. Placement refers to the access point placement read in
        /// Execute.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "NeedRcoax";
                yield return "NeedEec";
                yield return "AccessPoint";
                yield return "Placement";
            }
        }


        /// <summary>
        /// Sichtbarkeit der Selectionsbox 'RCoaxCabinetBushing'
        /// die sichtbarkeit wird auf dem Datenmodell gesetzt wodurch die combobox automatisch nachzieht
        /// </summary>
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var accessPointModel        = IwlanStructureHelper.GetAccessPointOption(model);
            var needRcoaxModel          = IwlanStructureHelper.GetNeedRcoaxOption(model);
            var needEecModel            = IwlanStructureHelper.GetNeedEecOption(model);
            var placement               = IwlanStructureHelper.GetAccessPointPlacementOption(model);
            var rcoaxCabinetBushingModel= IwlanStructureHelper.GetRCoaxCabinetBushingOption(model);

            // bei AccessPointPlacement <Cabinet> genuegt NeedRcoax und AccessPoint,
            // sonst muss zusaetzlich NeedEec sichtbar und befuellt sein
            var isCabinet = placement.HasValue && placement.ValueIsEqualTo("IwlanConfigurator.Placement.Cabinet");
            // Visible is rebuilt in full on every run, so a later change to any input can hide the
            // box again. HasValue is checked before Value, so an unanswered option counts as not
            // set. With Cabinet placement the NeedEec check is skipped. Otherwise NeedEec must be
            // visible and filled, and its value does not matter. Example: NeedRcoax True, access
            // point chosen, placement Indoor and NeedEec hidden leaves the box hidden.
            rcoaxCabinetBushingModel.Visible = needRcoaxModel.HasValue && needRcoaxModel.Value
                                               && accessPointModel.Visible && accessPointModel.HasValue
                                               && ( isCabinet || (needEecModel.Visible && needEecModel.HasValue));
        }
    }


    internal class RCoaxSplitterCableLengthVisible : IwlanTriggeredActionBase
    {
        public RCoaxSplitterCableLengthVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) 
            : base(serviceWrapper, modelInitializer)
        {
        }


        public override IEnumerable<string> Triggers
        {
            get
            {
                // Execute reads only the inject position, so this is the one trigger.
                yield return "RCoaxInjectPosition";
            }
        }


        /// <summary>
        /// Sichtbarkeit der Selectionsbox 'RCoaxSplitterCableLengthVisible'
        /// die sichtbarkeit wird auf dem Datenmodell gesetzt wodurch die combobox automatisch nachzieht
        /// </summary>
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Only an inject position that is visible, set and exactly Center shows the splitter
            // cable length. Any other position, or none, hides it.
            var injectPositionModel     = IwlanStructureHelper.GetRCoaxInjectPositionOption(model);
            var rCoaxSplitterCableLengthModel = IwlanStructureHelper.GetRCoaxSplitterCableLengthOption(model);

            // RCoaxSplitterCableLeghtVisible  <==> InjectPosition ist visible und  leer <>  "InjectPosition <==>   "Center"
            rCoaxSplitterCableLengthModel.Visible = injectPositionModel.Visible
                                                    && injectPositionModel.HasValue
                                                    && "IwlanConfigurator.AccessPointSelector.RCoaxInjectPosition.Center" == injectPositionModel.Value;
        }       
    }
}
