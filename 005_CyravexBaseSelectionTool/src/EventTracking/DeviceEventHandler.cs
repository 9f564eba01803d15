/*
 * Records a statistics event with the device type id and source module for each newly added
 * device, and does nothing on removal. Recording is switched off when the application enters one
 * of three modules and back on for two others. States naming any other module leave the setting
 * unchanged.
 */
using System.Collections.Generic;
using Cyravex.Base.SelectionTool.Helper;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Services;
using static Cyravex.Business.GlobalConstants;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.ComponentModel;

namespace Cyravex.Base.SelectionTool.EventTracking
{
    public class DeviceEventHandler : AbstractEventHandler<Device>, IDeviceEventHandler
    {
        public DeviceEventHandler(IChangeTrackingService changeTracking, ISolutionGraph solutionGraph, IStateMachineClientApplication applicationStateClient, IStatisticsService statisticsService) :
            base(changeTracking, solutionGraph, applicationStateClient, statisticsService)
        {
            SwitchedOff = false;
        }

        private bool SwitchedOff { get; set; }


        /// <summary>
        /// Returns true after construction, so adds are recorded until a switching-off module is
        /// entered.
        /// </summary>
        protected override bool CurrentApplicationStateShouldBeProcessed()
        {
            return !SwitchedOff;
        }

        protected override void OnApplicationStateChangedInternal(ApplicationModuleSelectedState applicationState)
        {
            switch (applicationState.AppModule)
            {
                // Example: entering PlantConfigurator switches recording off. A device added there
                // is still marked as seen by the base class, so it is never recorded, even after
                // returning to Projects.
                case "SolutionLoadSave":
                case "PlantConfigurator":
                case "TiaPortalOpenness":
                    SwitchOff();
                    break;
                case "ProjectDeviceProperties":
                case "Projects":
                    SwitchOn();
                    break;
            }
        }

        protected override void ProcessAdd(IStatisticsService statisticsService, Device device, string source)
        {
            // Source is the module name read when the notification arrived and may be null.
            var data = new Dictionary<string, string> {{"DeviceTypeId", device.DeviceTypeId}, {"Source", source}};
            statisticsService.RecordAsync(StatisticsEventIds.DeviceAdded, data, null);
        }

        /// <summary>
        /// Removals are received but produce no statistics event.
        /// </summary>
        protected override void ProcessRemove(IStatisticsService statisticsService, Device device, string source)
        {
        }

        private void SwitchOff()
        {
            SwitchedOff = true;
        }

        private void SwitchOn()
        {
            SwitchedOff = false;
        }
    }
}
