/*
 * Creates an IPC device for a software controller on top of the base IPC creation command. The
 * controller must be set before execution, and it is reported as a fact together with the devices
 * it already reaches through "SoftwareControllerIpc" connections. After the base device-creation
 * step, the controller's stored "UserSelections" are read, rewritten and written back. In the
 * rewritten selections, the existing-IPC option holds the new device's id and the compatible-IPC
 * option is blank.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class CreateIpcToSoftwareControllerCommand : CreateIpcCommand
    {
        private const string ExistingIpcOptionName = "SoftwareControllerConfigurator.MainPage.ExistingIpc";
        private const string CompatibleIpcOptionName = "SoftwareControllerConfigurator.MainPage.CompatibleIpc";

        public Device SoftwareController { get; set; }

        /// <summary>
        /// A missing controller throws rather than returning false; otherwise the base checks
        /// decide.
        /// </summary>
        protected override bool CheckExecuteParameter()
        {
            if (null == SoftwareController)
            {
                throw new CommandException("Software Controller is not set");
            }
            return base.CheckExecuteParameter();
        }

        /// <summary>
        /// Yields lazily: first each matching connection target cast with `as Device`, so a target
        /// that is not a Device yields null, then the controller itself last.
        /// </summary>
        protected override IEnumerable<Identifiable> GetAdditionalFacts()
        {
            var connections =
                ConnectionHelper.GetConnections(SolutionGraph, SoftwareController, false, null)
                    .Where(conn => conn.ConnectionType == "SoftwareControllerIpc");
            foreach(var c in connections)
            {
                yield return c.Target as Device;
            }
            yield return SoftwareController;
        }

        /// <summary>
        /// The base handling runs first; the controller's selections are then read with an empty
        /// fallback, transformed, formatted and stored back on the same property.
        /// </summary>
        protected override void OnDeviceCreated(IDeviceFactory factory)
        {
            base.OnDeviceCreated(factory);

            // Update UserSelection with current ipc (and empty selections for compatibility)
            var userSelections =
                UserSelectionPersistenceHelper.GetUserSelections(SoftwareController, d => Enumerable.Empty<KeyValuePair<string, string>>(), 
                    "UserSelections");
            var formattedUserSelections = UserSelectionPersistenceHelper.GetFormattedUserSelections(Transform(userSelections));

            UserSelectionPersistenceHelper.SetUserSelectionsProperty(SoftwareController, formattedUserSelections);
        }

        /// <summary>
        /// Remove-then-add keeps each of the two keys exactly once and moves them to the end; e.g.
        /// [(ExistingIpc,"old"),(X,"1")] becomes [(X,"1"),(ExistingIpc,new id),(CompatibleIpc,"")].
        /// </summary>
        private IEnumerable<KeyValuePair<string, string>> Transform(IEnumerable<KeyValuePair<string, string>> selections)
        {
            var selectionsList = selections.ToList();
            selectionsList.RemoveAll(item => item.Key.Equals(ExistingIpcOptionName));
            selectionsList.Add(new KeyValuePair<string, string>(ExistingIpcOptionName, CreatedDevice.Id));

            selectionsList.RemoveAll(item => item.Key.Equals(CompatibleIpcOptionName));
            selectionsList.Add(new KeyValuePair<string, string>(CompatibleIpcOptionName, string.Empty));

            return selectionsList;
        }
    }
}
