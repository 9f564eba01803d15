/*
 * Decides, for each module row of every outside unit, which module types may be chosen. The choice
 * combines the row's scope with the device type of the outside periphery. It reruns when a module
 * scope or the outside periphery changes, so switching the periphery refreshes every outside row
 * at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    /// <summary>
    /// Sets which module types a module row of a unit outside the cabinet may choose, based on that
    /// row's scope and on the outside periphery (ET 200AL or ET 200pro).
    /// </summary>
    internal class DecentralModulesOutsideModuleTypes : ModuleTypesBaseTriggeredAction
    {
        public DecentralModulesOutsideModuleTypes(ServiceWrapper serviceWrapper) : base(serviceWrapper) { }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return StructureNames.ModuleRow.ModuleScope;
                yield return StructureNames.System.PeripheryOutside;
            }
        }

        protected override IEnumerable<UserSelectionConfiguratorListElement> GetAllModuleRows(IGraph model)
        {
            return StructureHelper.GetAllUnitModuleRows(model, StructureNames.DecentralModules.NameOutside);
        }

        /// <summary>
        /// Without an outside periphery there is no module type to offer.
        /// </summary>
        protected override IEnumerable<string> GetAvailableValues(IGraph model, UserSelectionConfiguratorListElement moduleRow)
        {
            var deviceType = StructureHelper.GetSelectedPeripheryOutsideDeviceType(model);
            // Checked before the scope is read. With no mappable outside periphery every row gets
            // the empty list, and an unknown scope cannot throw.
            if (null == deviceType)
            {
                return ConstantLists.Empty;
            }

            // Every other outside device type takes the second branch of each choice below.
            var isEt200Pro = deviceType == "ET200_PRO";
            var scopeOption = StructureHelper.GetModuleScopeOption(model, moduleRow);
            // E.g. the device type tested by isEt200Pro with the I/O table gives
            // SignalModuleTypesEt200Pro, and any other device type with the other-modules table
            // gives CommunicationOnly. Fail-safe rows get the digital input/output list whatever
            // the device type.
            switch (scopeOption.Value)
            {
                case Constants.TableNames.FailsafeModulesTable:
                    return ConstantLists.Modules.DigitalInputOutput;
                case Constants.TableNames.IoModulesTable:
                    return isEt200Pro ? ConstantLists.Modules.SignalModuleTypesEt200Pro : ConstantLists.Modules.SignalModuleTypesEt200Al;
                case Constants.TableNames.OtherModulesTable:
                    return isEt200Pro ? ConstantLists.Modules.OtherModuleTypesEt200Pro : ConstantLists.Modules.CommunicationOnly;
                default:
                    // Any scope besides the three table names reaches here and throws, with the
                    // value in the message.
                    throw new ArgumentOutOfRangeException("Value", scopeOption.Value, string.Format("Invalid value of scope (VALUE: {0})", scopeOption.Value));
            }
        }
    }
}
