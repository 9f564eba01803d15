/*
 * Builds and stores the persisted user selections of devices. The first method starts from what a
 * software controller already has stored and adds the DownloadOrDvd mlfb. When ipcDevice is given,
 * it also adds the association to that device. SetUserSelectionValues formats such a list and
 * writes it onto a device, adding a device extension first if the device has none.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Graph;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Helper
{
    internal static class UserSelectionPlantConfiguratorHelper
    {
        public static IEnumerable<KeyValuePair<string, string>> CreateUserSelectionValuesS71500SoftwareController(
            ISolutionGraph solutionGraph, Device softwareController, Device ipcDevice, string mlfb)
        {
            // Starts from the pairs already stored under "UserSelections", read with a delegate
            // that returns no pairs.
            List<KeyValuePair<string, string>> userSelections = UserSelectionPersistenceHelper
                .GetUserSelections(softwareController, d => Enumerable.Empty<KeyValuePair<string, string>>(),
                    "UserSelections")
                .ToList();

            // New pairs are appended without removing stored pairs that have the same key.
            userSelections.Add(
                new KeyValuePair<string, string>("SoftwareControllerConfigurator.MainPage.DownloadOrDvd", mlfb));

            // Without ipcDevice only the mlfb pair is added. With it, two more pairs link to it:
            // AssociateWithIpc set to "True" and ExistingIpc set to its Id.
            if (null == ipcDevice)
            {
                return userSelections;
            }

            userSelections.Add(
                new KeyValuePair<string, string>("SoftwareControllerConfigurator.MainPage.AssociateWithIpc",
                    bool.TrueString));
            userSelections.Add(
                new KeyValuePair<string, string>("SoftwareControllerConfigurator.MainPage.ExistingIpc",
                    ipcDevice.Id));

            return userSelections;
        }

        public static void SetUserSelectionValues(ISolutionGraph solutionGraph,
            IEnumerable<KeyValuePair<string, string>> userSelections, Device device)
        {
            var deviceExtension = SolutionFactory.CreateIdentifiableAssociation(device, device);
            IdentifiableAssociation existingDeviceExtension = DeviceHelper.GetDeviceExtension(solutionGraph, device);

            // The extension is added only when the device has none, so repeated calls do not add a
            // second one; the selection property is written either way.
            if (null == existingDeviceExtension)
            {
                DeviceHelper.AddDeviceExtension(solutionGraph, device, deviceExtension);
            }

            string data = UserSelectionPersistenceHelper.GetFormattedUserSelections(userSelections);
            UserSelectionPersistenceHelper.SetUserSelectionsProperty(device, data);
        }
    }
}
