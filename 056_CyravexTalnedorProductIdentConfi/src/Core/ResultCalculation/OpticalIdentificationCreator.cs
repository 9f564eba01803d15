/*
 * Turns the code reader selections in ResultCalculator.CodeReaderModel into result devices.
 * CreatePlantDevices reads the stationary or mobile choice and builds one CodeReadingSystems
 * device per counted reader. Each device gets its own core, and that core's model receives copies
 * of the relevant pages from the source model. Stationary readers also copy the camera, lens,
 * lights and filters pages. After copying, each device's reader count is set to 1 and its core is
 * reset. Communication devices are then created for the selected reader and connected to the
 * reader devices.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator;
using Cyravex.Talnedor.Product.IdentConfigurator.Common;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Core.ResultCalculation
{
    public class OpticalIdentificationCreator : IdentDeviceCreator {
        /// <summary>
        /// Holds the same instance given to the base constructor. It is used here for
        /// ResultSolutionGraph and in CreatePlantDevices for CodeReaderModel.
        /// </summary>
        private readonly ResultCalculator _resultCalculator;

        public OpticalIdentificationCreator(ResultCalculator resultCalculator) : base(resultCalculator) {
            _resultCalculator = resultCalculator;
        }

        private void CopyNonModuleCommunicationPage(Cyravex.Graph.IGraph targetModel) {
            var conType = CommonStructureHelper.GetNonModuleConnectionOption(ResultCalculator.CodeReaderModel);
            var comType = CommonStructureHelper.GetConnectionTypeOption(ResultCalculator.CodeReaderModel);
            // Copies the page only when both connection options are set and the connection type is
            // "Other"; otherwise the target model is left unchanged.
            if(!(conType.HasValue && comType.HasValue && comType.ValueIsEqualTo("RfidConfigurator.CommunicationPage.ConnectionType.Other"))) {
                return;
            }
            // The target's reader communication type is set to "Other" before the three listed
            // options are copied. The copy also takes the cable group entries named by
            // CommonStructureNames.CableGroup.All.
            CommonStructureHelper.GetReaderCommunicationTypeOption(targetModel).Value =
                        "RfidConfigurator.CommunicationPage.ReaderCommunicationType.Other";
            CopyPage(
                "CommunicationPage",
                new List<string>()
                {
                    "ConnectionType",
                    "NonModuleConnection",
                    "NonModuleCableGroup"
                },
                ResultCalculator.CodeReaderModel,
                targetModel,
                CommonStructureNames.CableGroup.All);
        }

        private IEnumerable<Device> CreateCodeReadersSystems(UserSelectionConfiguratorOptionalString stationaryOrMobile) {
            // Any value other than Stationary takes the mobile path. CreatePlantDevices only calls
            // this after checking that the option has a value.
            if(stationaryOrMobile.ValueIsEqualTo("CodeReaderConfigurator.System.StationaryOrMobile.Stationary")) {
                return CreateStationaryCodeReadersSystems();
            }
            return CreateMobileCodeReadersSystems();
        }

        private IEnumerable<Device> CreateMobileCodeReadersSystems() {
            var mobileReaderOption = CodeReaderStructureHelper.GetMobileReaderMlfbOption(ResultCalculator.CodeReaderModel);
            var mobileReaderCountOption = CodeReaderStructureHelper.GetMobileReaderCountOption(ResultCalculator.CodeReaderModel);
            // Returns null, not an empty list, when either option is unset, and CreatePlantDevices
            // stops on null. A set count of 0 gives an empty list instead, and plant creation
            // continues with no readers.
            if(!AreOptionSet(mobileReaderOption, mobileReaderCountOption)) {
                return null;
            }

            var devices = new List<Device>();

            // One device per counted reader, with a factory fetched from the solution graph on
            // each pass. For example, a count of 3 yields three separate devices, each with its
            // own copied pages.
            for(int index = 0; index < mobileReaderCountOption.Value; index++) {
                var factory = ResultCalculator.DeviceFactoryService.GetFactory("CodeReadingSystems", _resultCalculator.ResultSolutionGraph);
                var device = CreateDevice(factory, "CodeReadingSystems");
                var core = CreateCore(device);
                var targetModel = core.Model;
                CopyPage("SystemPage",
                    CodeReaderStructureNames.SystemPage.All,
                    ResultCalculator.CodeReaderModel,
                    targetModel);
                CopyPage("ConnectionPage",
                    CommonStructureNames.ConnectionPage.All,
                    ResultCalculator.CodeReaderModel,
                    targetModel,
                    CommonStructureNames.CableGroup.All);
                CopyPage("AccessoryPage",
                    CodeReaderStructureNames.AccessoryPage.All,
                    ResultCalculator.CodeReaderModel,
                    targetModel);
                // The source count covers all readers, but each device stands for one reader. Its
                // copied count is therefore overwritten with 1.
                CodeReaderStructureHelper.GetMobileReaderCountOption(targetModel).Value = 1;
                CopyNonModuleCommunicationPage(targetModel);
                // Called only after every page copy and the count update have been written into
                // this device's model.
                core.Reset();
                devices.Add(device);
            }
            return devices;
        }

        public override void CreatePlantDevices() {
            var stationaryOrMobileOption = CodeReaderStructureHelper.GetStationaryOrMobileOption(ResultCalculator.CodeReaderModel);
            if(!stationaryOrMobileOption.HasValue) {
                return;
            }
            // Returns without creating communication devices when the selected reader type's mlfb
            // or count option is unset.
            var codeReaderDevices = CreateCodeReadersSystems(stationaryOrMobileOption);
            if(codeReaderDevices == null) {
                return;
            }
            // Communication devices are built for whichever reader, mobile or stationary, is
            // selected in the source model.
            var selectedReaderMlfb = CodeReaderHelper.GetSelectedMobileOrStationaryReader(ResultCalculator.CodeReaderModel);
            var idents = CreateCommunicationDevices(_resultCalculator.CodeReaderModel, selectedReaderMlfb);
            // Both sequences are turned into lists before they are passed on for connection.
            CreateIdentCommunicationConnections(codeReaderDevices.ToList(), idents.ToList());            
        }

        private IEnumerable<Device> CreateStationaryCodeReadersSystems() {
            var stationaryReaderMlfbOption = CodeReaderStructureHelper.GetStationaryReaderMlfbOption(ResultCalculator.CodeReaderModel);
            var stationaryReaderCountOption = CodeReaderStructureHelper.GetStationaryReaderCountOption(ResultCalculator.CodeReaderModel);
            // Same null-versus-empty rule as the mobile path: null when an option is unset, and an
            // empty list for a count of 0.
            if(!AreOptionSet(stationaryReaderMlfbOption, stationaryReaderCountOption)) {
                return null;
            }
            var devices = new List<Device>();
            for(int index = 0; index < stationaryReaderCountOption.Value; index++) {
                var factory = ResultCalculator.DeviceFactoryService.GetFactory("CodeReadingSystems", _resultCalculator.ResultSolutionGraph);
                var device = CreateDevice(factory, "CodeReadingSystems");
                // The device is added before its pages are copied. The later writes go into the
                // same device object, so the returned list still sees them.
                devices.Add(device);
                var core = CreateCore(device);
                var targetModel = core.Model;
                CopyPage("SystemPage",
                    CodeReaderStructureNames.SystemPage.All,
                    ResultCalculator.CodeReaderModel,
                    targetModel);
                CopyPage("CameraAndLensPage",
                    CodeReaderStructureNames.CameraAndLensPage.All,
                    ResultCalculator.CodeReaderModel,
                    targetModel);
                CopyPage("LightsAndFiltersPage",
                    CodeReaderStructureNames.LightsAndFiltersPage.All,
                    ResultCalculator.CodeReaderModel,
                    targetModel);
                CopyPage("ConnectionPage",
                    CommonStructureNames.ConnectionPage.All,
                    ResultCalculator.CodeReaderModel,
                    targetModel,
                    CommonStructureNames.CableGroup.All);
                CopyPage("AccessoryPage",
                    CodeReaderStructureNames.AccessoryPage.All,
                    ResultCalculator.CodeReaderModel,
                    targetModel);

                CopyNonModuleCommunicationPage(targetModel);
                // The copied stationary count is set to 1, as on the mobile path. Here this
                // happens after the communication page copy rather than before it.
                CodeReaderStructureHelper.GetStationaryReaderCountOption(targetModel).Value = 1;
                core.Reset();
            }
            return devices;
        }
    }
}
