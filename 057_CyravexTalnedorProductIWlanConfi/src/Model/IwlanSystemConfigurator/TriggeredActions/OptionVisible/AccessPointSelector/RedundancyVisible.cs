using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.AccessPointSelector
{
    /// <summary>
    /// Sichtbarkeit der Selectionsbox 'Redundancy':
    /// 
    /// die Redundancy Option ist nur sichtbar wenn alle folgenden Bedingungen erfuellt sind:
    ///   1. NeedRcoax ist sichtbar und steht auf False
    ///   2. NeedCentralManagementForAp ist unsichtbar, leer oder steht auf False
    ///   3. AccessPointPlacement ist ungleich Cabinet und entweder
    ///        Indoor mit NeedEec = False oder
    ///        CableType Cu mit sichtbarer und befuellter InternalAntenna
    ///   4. NeedEec ist unsichtbar oder steht auf False,
    ///      oder NeedEec steht auf True mit sichtbarem und befuelltem ConformalCoating,
    ///      oder NeedEec ist befuellt, ConformalCoating unsichtbar und Placement ist Cabinet
    ///    
    /// </summary>
    internal class RedundancyVisible : IwlanTriggeredActionBase
    {
        public RedundancyVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) 
            : base(serviceWrapper, modelInitializer)
        {
        }


        /// <summary>
        /// Every option read in Execute is listed so that a change to it re-evaluates the box.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "NeedRcoax";
                yield return "AccessPoint";
                yield return "NeedCentralManagementForAp";
                yield return "Placement";
                yield return "CableType";
                yield return "InternalAntenna";
                yield return "NeedEec";
                yield return "ConformalCoating";
            }
        }


        /// <summary>
        /// Sichtbarkeit der Selectionsbox 'Redundancy'
        /// die sichtbarkeit wird auf dem Datenmodell gesetzt wodurch die combobox automatisch nachzieht
        /// </summary>
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Redundancy shows only when all three flags below hold. The first flag needs
            // NeedRcoax visible and explicitly False. An unanswered NeedRcoax fails it.
            var needRcoax              = IwlanStructureHelper.GetNeedRcoaxOption(model);
            // Central management set to True suppresses redundancy. When it is hidden or
            // unanswered, it does not block the box.
            var needCentralManagement  = IwlanStructureHelper.GetNeedCentralManagementForApOption(model);
            // The second flag needs a visible, filled placement other than Cabinet, plus one of
            // two paths. The first path is Indoor with NeedEec visible and False.
            var accessPointPlacement   = IwlanStructureHelper.GetAccessPointPlacementOption(model);
            // The second path is the Cu cable with a visible, filled InternalAntenna of any value,
            // and it works for any placement except Cabinet.
            var cableType              = IwlanStructureHelper.GetCableTypeOption(model);
            var internalAntennaModel   = IwlanStructureHelper.GetInternalAntennaOption(model);
            // The third flag passes when NeedEec is hidden, whatever value it still holds. It also
            // passes when NeedEec is False, or when NeedEec is True and ConformalCoating is
            // visible and filled.
            var needEecModel           = IwlanStructureHelper.GetNeedEecOption(model);
            // Example: NeedRcoax False, central management unanswered, placement Indoor and
            // NeedEec False make all three flags true, so the box shows. Switching NeedEec to True
            // hides it unless the Cu path holds and ConformalCoating is visible and set.
            var redundancyModel        = IwlanStructureHelper.GetRedundancyOption(model);
            var conformalCoating       = IwlanStructureHelper.GetNeedConformalCoating(model);

            // NeedRcoax unchecked & wird nicht durch CenterlManagement ueberschrieben
            bool isNeedRcoaxWithTrue   =    needRcoax.Visible
                                         && needRcoax.HasValue
                                         && !needRcoax.Value 
                                         && (     !needCentralManagement.Visible 
                                               || !needCentralManagement.HasValue 
                                               || !needCentralManagement.Value
                                             );

            // AccessPointPlacement <> Cabinet
            bool isPlacementNotCabinet = accessPointPlacement.Visible
                                         && accessPointPlacement.HasValue
                                         && accessPointPlacement.Value != "IwlanConfigurator.Placement.Cabinet"
                                         && (   (   accessPointPlacement.Value == "IwlanConfigurator.Placement.Indoor"
                                                    && needEecModel.Visible 
                                                    && needEecModel.HasValue 
                                                    && !needEecModel.Value
                                                )
                                                || (   cableType.Visible 
                                                       && cableType.HasValue
                                                       && cableType.Value == "IwlanConfigurator.AccessPointSelector.CableType.Cu"
                                                       && internalAntennaModel.Visible
                                                       && internalAntennaModel.HasValue
                                                   )
                                             );

            // Eec nicht sichtbar bzw. False, Eec True mit ConformalCoating oder Cabinet ohne sichtbares ConformalCoating
            bool isNeedEecWithFalse    =    !needEecModel.Visible
                                         || (needEecModel.HasValue && !needEecModel.Value)
                                         || (   needEecModel.HasValue
                                                && needEecModel.Value
                                                && conformalCoating.Visible
                                                && conformalCoating.HasValue
                                            )
                                         || (   needEecModel.HasValue
                                                && !conformalCoating.Visible
                                                && accessPointPlacement.Value == "IwlanConfigurator.Placement.Cabinet"
                                            );

            // Redundancy
            redundancyModel.Visible = isNeedRcoaxWithTrue && isPlacementNotCabinet && isNeedEecWithFalse;
        }
    }
}
