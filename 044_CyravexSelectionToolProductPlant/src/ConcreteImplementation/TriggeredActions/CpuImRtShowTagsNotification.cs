/*
 * Shows a notification on the "ShowTagsNotification" runtime option when a changed tag count is
 * above 1000, and hides it otherwise. Only changed int options are examined.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Graph;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    internal class CpuImRtShowTagsNotification : TriggeredAction
    {
        public CpuImRtShowTagsNotification(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get { yield return StructureNames.RuntimeOption.NumberTags; }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            foreach (var option in changedOptions.OfType<UserSelectionConfiguratorOptionalInt>())
            {
                var mlfbContainer = UserSelectionConfiguratorHelper.GetParent(model, option);
                var tagsNotificationOption = (UserSelectionConfiguratorOptionalString) StructureHelper.GetRuntimeOptionOptionOfParent(model, mlfbContainer, "ShowTagsNotification");
                // Strictly greater: 1001 shows the notification, while 1000 hides it. Hiding
                // clears only Visible, so the text written by an earlier run stays in Value.
                if (option.Value > 1000)
                {
                    tagsNotificationOption.Visible = true;
                    tagsNotificationOption.Value = 
                        "ConfigurationWizard.ModuleAccessories.S7_1500_MicroMemoryCard.MemoryCard.RuntimeOption_SimaticProDiag_AnzahlTags1250";
                }
                else
                {
                    tagsNotificationOption.Visible = false;
                }
            }
        }
    }
}
