/*
 * Creates a SIMATIC NET software device in a project and seeds its stored user selections for the
 * configurator. CreateUserSelection follows the device's SimaticNetSoftwareIpc connection to a
 * communication processor, asks SimaticNetSoftwareHelper which software order numbers fit that
 * processor's article, and turns the result into key/value selections.
 * UserSelectionPersistenceHelper then formats those pairs and writes them onto the device, so a
 * device must exist before CreateUserSelection is called.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.SimaticNetSoftware;
using Cyravex.Graph;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation
{
    internal class SimaticNetSoftwareDeviceFactory : DeviceFactory
    {
        public SimaticNetSoftwareDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService, IProductService productService,
            ISolutionGraph solutionGraph, bool modifyExistingDevice)
            : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
        {
        }

        protected override string DeviceType { get; }

        /// <summary>
        /// Value written for both the ExistingProcessors and AllSoftware selections.
        /// </summary>
        private const string Without = "0";

        public override Article AddArticle(string mlfb)
        {
            throw new System.NotImplementedException();
        }

        public override Article AddArticle(Rack rack, string slotName, string mlfb)
        {
            throw new System.NotImplementedException();
        }

        public override Device CreateDeviceInternal(Project project, string name)
        {
            // The device type is passed here as a literal, not through DeviceType.
            var device = SolutionFactory.CreateDevice(name, "SimaticNetSoftware");
            ProjectHelper.AddDevice(SolutionGraph, project, device);
            return device;
        }

        /// <summary>
        /// Builds five fixed entries plus two per software order number, so n order numbers give 5
        /// + 2n pairs. Entries are indexed from zero: with order numbers A and B, Software is "2"
        /// and the pairs Software.0.SoftwareChosen = False, Software.0.SoftwareMlfb = A,
        /// Software.1.SoftwareChosen = False and Software.1.SoftwareMlfb = B follow the fixed ones.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> CreateNewUserSelections(
            IGraphElement source, IReadOnlyList<string> availableSoftwareMlfbs, Device communicationProcessor)
        {
            var userSelections = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("SimaticNetSoftwareConfigurator.MainPage.ExistingIpc", communicationProcessor?.Id ?? string.Empty),
                new KeyValuePair<string, string>("SimaticNetSoftwareConfigurator.MainPage.ExistingProcessors", Without),
                new KeyValuePair<string, string>("SimaticNetSoftwareConfigurator.MainPage.Software", availableSoftwareMlfbs.Count.ToString()),
                new KeyValuePair<string, string>("SimaticNetSoftwareConfigurator.MainPage.AllSoftware", Without),
                new KeyValuePair<string, string>("SimaticNetSoftwareConfigurator.MainPage.Connection", "SimaticNetSoftwareConfigurator.Connection.WithDevice")
            };

            for (var i = 0; i < availableSoftwareMlfbs.Count; i++)
            {
                var numberInCollectionAndLevel = $".{i}.";
                var softwareChosenKey = $"SimaticNetSoftwareConfigurator.MainPage.Software{numberInCollectionAndLevel}SoftwareChosen";
                var softwareMlfbKey = $"SimaticNetSoftwareConfigurator.MainPage.Software{numberInCollectionAndLevel}SoftwareMlfb";

                // Every listed software starts out unselected.
                userSelections.Add(new KeyValuePair<string, string>(softwareChosenKey, bool.FalseString));
                userSelections.Add(new KeyValuePair<string, string>(softwareMlfbKey, availableSoftwareMlfbs[i]));
            }

            return userSelections;
        }

        public override void CreateUserSelection()
        {
            // Called before Device is read for the connection lookup.
            FactoryHasDevice();
            var communicationProcessor = GetCommunicationProcessorFromConnection(SolutionGraph, Device);
            var availableSoftwareMlfbs = new List<string>();
            // When no processor is connected the list stays empty, so only the five fixed entries
            // are written and Software is "0".
            if (communicationProcessor != null)
            {
                var communicationProcessorArticleMlfbs = SimaticNetSoftwareHelper.GetCommunicationProcessorArticle(communicationProcessor, SolutionGraph, ProductService);
                availableSoftwareMlfbs = SimaticNetSoftwareHelper.GetAvailableSoftwareForCp(SolutionGraph, ProductService, communicationProcessorArticleMlfbs).ToList();
            }
            var formattedUserSelections = UserSelectionPersistenceHelper.GetFormattedUserSelections(CreateNewUserSelections(Device, availableSoftwareMlfbs, communicationProcessor));
            UserSelectionPersistenceHelper.SetUserSelectionsProperty(Device, formattedUserSelections);
        }

        private static Device GetCommunicationProcessorFromConnection(ISolutionGraph solutionGraph, Device source)
        {
            // Takes only the first connection of type SimaticNetSoftwareIpc and resolves its
            // target Id to a Device; with no such connection the result is null.
            var connection = solutionGraph.GetConnections(source, false, conn => conn.ConnectionType == "SimaticNetSoftwareIpc").FirstOrDefault();
            return connection == null ? null : solutionGraph.GetIdentifiable<Device>(connection.Target.Id);
        }
    }
}
