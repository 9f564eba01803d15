/*
 * Restricts the IPC design types a user can pick according to the failsafe choice, but only once a
 * software controller MLFB has been chosen. When failsafe is selected, the rack PC type is removed
 * from the option's available values; if the current value is no longer in that list, the first
 * remaining type is selected. Otherwise the list is rebuilt from the full set of IPC design types.
 * In both cases the resulting list is then handed back to the option through the base class.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    internal class CpuImSoftwareControllerIpcDesignType : TriggeredAction
    {
        public CpuImSoftwareControllerIpcDesignType(ServiceWrapper serviceWrapper) : base(serviceWrapper) {}

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Failsafe";
                yield return "SoftwareController";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Without a chosen controller MLFB, the design type list is left exactly as it is.
            if (!StructureHelper.GetSoftwareControllerMlfbOption(model).HasValue)
            {
                return;
            }
            var isFailsafeSelected = StructureHelper.IsFailsafeSelected(model);
            var ipcDesignType = StructureHelper.GetIpcDesignTypeOption(model);
            // The option's own collection is edited in place by the helpers below and then passed
            // to SetAvailableValuesAndTrySelectValue.
            var availableValues = ipcDesignType.AvailableValues;
            if (isFailsafeSelected)
            {
                RemoveUnsupportedIpcDesingType(availableValues);
                TrySelectIpcDesginType(availableValues, ipcDesignType);
            }
            else
            {
                ResetAvailableValues(availableValues);
            }
            SetAvailableValuesAndTrySelectValue(ipcDesignType, availableValues);
        }

        private static void RemoveUnsupportedIpcDesingType(ICollection<string> availableValues)
        {
            availableValues.Remove("PlantConfigurator.CpuIm.IpcDesignTypes.RackPc");
        }

        private static void ResetAvailableValues(IList<string> availableValues)
        {
            // Clearing before adding avoids duplicates when this runs after an earlier failsafe
            // pass, or runs repeatedly.
            availableValues.Clear();
            availableValues.AddRange(StructureHelper.GetAllIpcDesignTypes());
        }

        private static void TrySelectIpcDesginType(ICollection<string> availableValues,
            UserSelectionConfiguratorOptionalString ipcDesignType)
        {
            // A value that is still offered is kept. If the list is empty, the value is left as it
            // is rather than being cleared.
            if (availableValues.Contains(ipcDesignType.Value))
            {
                return;
            }
            if (availableValues.Any())
            {
                ipcDesignType.Value = availableValues.First();
            }
        }
    }
}
