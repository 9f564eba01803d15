using System.Data;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Business.Calculation.Motion;
using Cyravex.Units;
using Xunit;
using MotionPerformance = Cyravex.Business.SelectionTool.Model.ArticleProperties.Values.MotionPerformance;

namespace Cyravex.SelectionTool.Business.Calculation.Tests
{
    public class CalculationServiceTests
    {
        private static Device NewDevice(ISolutionGraph graph, string deviceType, params string[] mlfbs)
        {
            var project = graph.GetProjects(graph.GetSolution()).Single();
            var device = graph.CreateDevice(project, "D1", deviceType);
            var rack = graph.CreateRack(device, "RACK");
            var slots = graph.CreateSlots(rack, mlfbs.Select((mlfb, i) => (i + 1).ToString())).ToList();
            for (var i = 0; i < mlfbs.Length; i++)
            {
                graph.CreateModule(slots[i], mlfbs[i]);
            }

            return device;
        }

        private static CalculationResult Calculate(Catalogue catalogue, string deviceType, string valueName, ISolutionGraph graph, Device device)
        {
            var service = new CalculationServiceLocator().GetCalculationDetailsService(new DeviceType(deviceType, new DeviceFamily("F")), catalogue.Service);
            return service.CalculateAsResult(valueName, device, graph);
        }

        private static ISolutionGraph NewGraph() => SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "Project");

        [Fact]
        public void S71500AddressSpaceSumsSignalModulesInWholeBytes()
        {
            var catalogue = Catalogue.Create().Article("CPU", "Cpu").Article("DI", "DigitalInput").Article("AI", "AnalogInput").Article("DQ", "DigitalOutput")
                .Property("DI", "DigitalInputCount", 12, Unit.Number)
                .Property("AI", "AnalogInputCount", 4, Unit.Number).Property("AI", "AnalogInputResolution", 16, Unit.Bit);
            var graph = NewGraph();
            var device = NewDevice(graph, "S7_1500", "CPU", "DI", "AI", "DQ");

            var input = Calculate(catalogue, "S7_1500", "Limits.AdressSpaceIn.Current", graph, device);
            Assert.Equal(10, input.ValueWithUnit.AsUnit(Unit.Byte).AsDouble());
            Assert.True(input.IsCompleted);

            // The output module lacks its count: the sum is marked incomplete.
            var output = Calculate(catalogue, "S7_1500", "Limits.AdressSpaceOut.Current", graph, device);
            Assert.Equal(0, output.ValueWithUnit.AsUnit(Unit.Byte).AsDouble());
            Assert.Equal(CalculationStatus.Incomplete, output.Status);
        }

        [Fact]
        public void S7300HeightAddsRackDistancesUnlessAModuleIsTaller()
        {
            var catalogue = Catalogue.Create().Property("RACK", "Height", 0.2, Unit.Meter).Property("SM", "Height", 0.3, Unit.Meter);
            var graph = NewGraph();
            var device = NewDevice(graph, "S7_300", "SM");
            graph.CreateRack(device, "RACK");

            var withoutDistance = Calculate(catalogue, "S7_300", "Limits.DeviceDimension.Height", graph, device);
            Assert.Equal(0.4, withoutDistance.ValueWithUnit.AsUnit(Unit.Meter).AsDouble(), 6);
            Assert.Equal(CalculationStatus.Warning, withoutDistance.Status);

            device.Properties.Add("DistanceBetweenRacks.Value", "100");
            Assert.Equal(0.5, Calculate(catalogue, "S7_300", "Limits.DeviceDimension.Height", graph, device).ValueWithUnit.AsUnit(Unit.Meter).AsDouble(), 6);
            catalogue.Property("SM", "Height", 0.7, Unit.Meter);
            Assert.Equal(0.7, Calculate(catalogue, "S7_300", "Limits.DeviceDimension.Height", graph, device).ValueWithUnit.AsUnit(Unit.Meter).AsDouble(), 6);
        }

        [Fact]
        public void Et200AlAddressSpaceTableAddsTheIoLinkMasterShare()
        {
            var catalogue = Catalogue.Create().Article("IOL", "DigitalInput", "IoLink").Article("DI", "DigitalInput")
                .Property("IOL", "DigitalInputCount", 8, Unit.Number).Property("DI", "DigitalInputCount", 16, Unit.Number);
            var graph = NewGraph();
            var device = NewDevice(graph, "ET200_AL", "IOL", "DI");
            DeviceHelper.GetModulesPluggedInRacks(graph, device).Single(m => m.Mlfb == "IOL").Properties.Add("AddressSpaceIoLinkMaster", "4ByteInput4ByteOutput");

            var table = new CalculationServiceLocator().GetCalculationDetailsService(new DeviceType("ET200_AL", new DeviceFamily("F")), catalogue.Service)
                .CalculateDetails("Limits.AdressSpace", device, graph);

            var inputs = table.Rows.Cast<DataRow>().ToDictionary(row => ((CalculationResult)row[0]).ValueWithUnit.AsString(), row => ((CalculationResult)row[2]).ValueWithUnit.AsUnit(Unit.Byte).AsDouble());
            Assert.Equal(5, inputs["IOL"]);
            Assert.Equal(2, inputs["DI"]);
        }

        [Fact]
        public void MotionStatusFollowsTheSwitchAndTheCpuGroup()
        {
            var catalogue = Catalogue.Create().Article("CPU", "Cpu", "NoMotion");
            var graph = NewGraph();
            var device = NewDevice(graph, "S7_1500", "CPU");

            Assert.Equal(MotionPerformance.Deactivated, MotionCalculationHelper.CalculateMotionStatus(catalogue.Service, device, "CPU"));
            device.Properties.Add("MotionEnabled", true);
            Assert.Equal(MotionPerformance.NotSuitabled, MotionCalculationHelper.CalculateMotionStatus(catalogue.Service, device, "CPU"));
        }
    }
}
