/*
 * Shows the "OpcUaOption" runtime option next to each changed article option only when that
 * option's article belongs to the "RuntimeOptions" group. The group service is taken from the
 * service wrapper once, in the constructor. The visibility is recomputed for every changed string
 * option.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    internal class CpuImRtShowRuntimeOptions : TriggeredAction
    {
        public CpuImRtShowRuntimeOptions(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
            _groupService = serviceWrapper.GroupService;
        }

        private readonly IGroupService _groupService;

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return StructureHelper.NodeNames.Cpu;
                yield return StructureHelper.NodeNames.ImMlfb;
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // OfType skips changed options that are not optional strings, so other changed types
            // never affect visibility.
            foreach (var option in changedOptions.OfType<UserSelectionConfiguratorOptionalString>())
            {
                var mlfbContainer = UserSelectionConfiguratorHelper.GetParent(model, option);
                var managementTagsOption = StructureHelper.GetRuntimeOptionOptionOfParent(model, mlfbContainer, "OpcUaOption");
                // An option with no selected article hides the runtime option without querying the
                // group service.
                if (!option.HasValue)
                {
                    managementTagsOption.Visible = false;
                    continue;
                }
                // The group is queried again for every changed option.
                var managementTagsMlfbs = _groupService.GetGroupMembers("RuntimeOptions");

                if (managementTagsMlfbs.Contains(option.Value))
                {
                    managementTagsOption.Visible = true;
                }
                else
                {
                    managementTagsOption.Visible = false;
                }
            }
        }
    }
}
