/*
 * Makes the no-PROFINET-IRT option visible only while the software controller is the selected
 * control.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    internal class DecentralModulesInsideNoProfinetIrtSupport : TriggeredAction
    {
        public DecentralModulesInsideNoProfinetIrtSupport(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get { yield return StructureHelper.NodeNames.Control; }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var controlParameter = StructureHelper.GetControlOption(model);
            var noIrtOption = StructureHelper.GetNoProfinetIrtSupport(model);
            // Ordinal string equality: a null or any other control value hides the option.
            noIrtOption.Visible = controlParameter.Value ==
                                  "PlantConfigurator.System.S71500SoftwareController";
        }
    }
}
