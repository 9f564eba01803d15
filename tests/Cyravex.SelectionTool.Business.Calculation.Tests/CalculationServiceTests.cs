/*
 * Checks calculated device limits against the shared Catalogue.Products catalogue. Each test
 * builds a fresh graph and plugs articles by order number into a rack. It then asks the service
 * that CalculationServiceLocator returns for a device type for one value by its dotted name
 * (CalculateAsResult) or for a details table (CalculateDetails). The result is compared as a value
 * in a unit, by its null state or by its status. A few tests call family helpers directly: the
 * ET200_MP address space, the ET200_S load group scan and the motion status.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Business.Calculation.IoSystems;
using Cyravex.SelectionTool.Business.Calculation.Motion;
using Cyravex.Units;
using Xunit;
using MotionPerformance = Cyravex.Business.SelectionTool.Model.ArticleProperties.Values.MotionPerformance;

namespace Cyravex.SelectionTool.Business.Calculation.Tests
{
    public class CalculationServiceTests
    {
        /// <summary>
        /// Order numbers of catalogue articles; every expected byte count, size and status below
        /// rests on their catalogue entries.
        /// </summary>
        private const string S71500Cpu = "6ES7511-1AK02-0AB0", S71500Di = "6ES7521-1BH00-0AB0", S71500Dq = "6ES7522-1BF00-0AB0", S71500Ai = "6ES7531-7KF00-0AB0";
        private const string S7300Rail = "6ES7390-1AB60-0AA0", S7300Cpu = "6ES7314-1AG14-0AB0", S7300Di = "6ES7321-1BH02-0AA0";

        /// <summary>
        /// Adds device D1 to the graph's single project, one rack of rackMlfb and one slot per
        /// order number named from 1, plugging mlfbs[i] into slots[i]: for (S71500Cpu, S71500Di)
        /// the CPU goes into slot 1 and the input module into slot 2.
        /// </summary>
        private static Device NewDevice(ISolutionGraph graph, string deviceType, string rackMlfb, params string[] mlfbs)
        {
            var project = graph.GetProjects(graph.GetSolution()).Single();
            var device = graph.CreateDevice(project, "D1", deviceType);
            var rack = graph.CreateRack(device, rackMlfb);
            var slots = graph.CreateSlots(rack, mlfbs.Select((mlfb, i) => (i + 1).ToString())).ToList();
            for (var i = 0; i < mlfbs.Length; i++)
            {
                graph.CreateModule(slots[i], mlfbs[i]);
            }

            return device;
        }

        /// <summary>
        /// A new locator is made on each call; the type string goes in as a DeviceType with the
        /// fixed family name F.
        /// </summary>
        private static CalculationResult Calculate(string deviceType, string valueName, ISolutionGraph graph, Device device)
        {
            var service = new CalculationServiceLocator().GetCalculationDetailsService(new DeviceType(deviceType, new DeviceFamily("F")), Catalogue.Products);
            return service.CalculateAsResult(valueName, device, graph);
        }

        /// <summary>
        /// One graph per test, with the single project NewDevice needs, so nothing carries over
        /// between tests.
        /// </summary>
        private static ISolutionGraph NewGraph() => SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "Project");

        [Fact]
        public void S71500AddressSpaceSumsSignalModulesInWholeBytes()
        {
            var graph = NewGraph();
            var device = NewDevice(graph, "S7_1500", "6ES7590-1AB60-0AA0", S71500Cpu, S71500Di, S71500Ai, S71500Dq);

            // 16 digital inputs are 2 bytes, 8 analog inputs of 16 bit 16 bytes.
            var input = Calculate("S7_1500", "Limits.AdressSpaceIn.Current", graph, device);
            // Only the input modules count: 2 bytes from the digital one plus 16 from the analog
            // one make 18.
            Assert.Equal(18, input.ValueWithUnit.AsUnit(Unit.Byte).AsDouble());
            Assert.True(input.IsCompleted);

            // The output module lacks its count: the sum is marked incomplete.
            var output = Calculate("S7_1500", "Limits.AdressSpaceOut.Current", graph, device);
            Assert.Equal(0, output.ValueWithUnit.AsUnit(Unit.Byte).AsDouble());
            // A zero sum does not tell an empty device from a skipped module; the Incomplete
            // status shows the output module was left out.
            Assert.Equal(CalculationStatus.Incomplete, output.Status);
        }

        [Fact]
        public void Et200MpDigitalInputAddressSpaceIsOneBitPerChannel()
        {
            var graph = NewGraph();
            var rack = graph.CreateRack(graph.CreateDevice(graph.GetProjects(graph.GetSolution()).Single(), "D1", "ET200_MP"), "6ES7590-1AB60-0AA0");
            // The module goes straight to the ET200_MP helper, with no calculation service; its 16
            // bit equal the 2 bytes the S7-1500 sum gives the same module.
            var module = graph.CreateModule(graph.CreateSlots(rack, new[] { "1" }).Single(), S71500Di);

            // 16 digital inputs take 16 bit.
            Assert.Equal(16, AddressSpaceHelperEt200Mp.DigitalInput(Catalogue.Products, module).AsUnit(Unit.Bit).AsDouble());
        }

        [Fact]
        public void S7400DigitalInputAddressSpaceIsOneBitPerChannel()
        {
            var graph = NewGraph();
            var device = NewDevice(graph, "S7_400", "RACK", S7300Di);

            // 16 digital inputs take 2 bytes.
            Assert.Equal(2, Calculate("S7_400", "Limits.AdressSpaceIn.Current", graph, device).ValueWithUnit.AsUnit(Unit.Byte).AsDouble());
        }

        [Fact]
        public void S7300HeightAddsRackDistancesUnlessAModuleIsTaller()
        {
            // Rails are 40 mm high, the input module 125 mm.
            var graph = NewGraph();
            var twoRails = NewDevice(graph, "S7_300", S7300Rail, S7300Di);
            graph.CreateRack(twoRails, S7300Rail);

            var withoutDistance = Calculate("S7_300", "Limits.DeviceDimension.Height", graph, twoRails);
            Assert.Equal(0.08, withoutDistance.ValueWithUnit.AsUnit(Unit.Meter).AsDouble(), 6);
            // Without DistanceBetweenRacks.Value the height is the two rails alone, 2 × 40 mm =
            // 0.08 m, and the result has a Warning status.
            Assert.Equal(CalculationStatus.Warning, withoutDistance.Status);

            // The distance is a millimetre string, read by each later Calculate: 40 + 100 + 40 mm
            // gives 0.18 m.
            twoRails.Properties.Add("DistanceBetweenRacks.Value", "100");
            Assert.Equal(0.18, Calculate("S7_300", "Limits.DeviceDimension.Height", graph, twoRails).ValueWithUnit.AsUnit(Unit.Meter).AsDouble(), 6);
            // A second device with one rail: the 125 mm module is taller than the 40 mm rail, and
            // with one rack the 100 mm distance adds nothing, so the height is 0.125 m.
            var oneRail = NewDevice(graph, "S7_300", S7300Rail, S7300Di);
            oneRail.Properties.Add("DistanceBetweenRacks.Value", "100");
            Assert.Equal(0.125, Calculate("S7_300", "Limits.DeviceDimension.Height", graph, oneRail).ValueWithUnit.AsUnit(Unit.Meter).AsDouble(), 6);
        }

        [Fact]
        public void Et200AlAddressSpaceTableAddsTheIoLinkMasterShare()
        {
            const string ioLinkMaster = "6ES7147-5JD00-0BA0", digitalInput = "6ES7141-5BF00-0BA0";
            var graph = NewGraph();
            var device = NewDevice(graph, "ET200_AL", "6ES7590-1AB60-0AA0", ioLinkMaster, digitalInput);
            DeviceHelper.GetModulesPluggedInRacks(graph, device).Single(m => m.Mlfb == ioLinkMaster).Properties.Add("AddressSpaceIoLinkMaster", "4ByteInput4ByteOutput");

            var table = new CalculationServiceLocator().GetCalculationDetailsService(new DeviceType("ET200_AL", new DeviceFamily("F")), Catalogue.Products)
                .CalculateDetails("Limits.AdressSpace", device, graph);

            // Column 0 renders as the module's order number and column 2 holds its input share in
            // bytes; ToDictionary throws on a repeated order number, so two equal modules would
            // break this lookup.
            var inputs = table.Rows.Cast<DataRow>().ToDictionary(row => ((CalculationResult)row[0]).ValueWithUnit.AsString(), row => ((CalculationResult)row[2]).ValueWithUnit.AsUnit(Unit.Byte).AsDouble());
            Assert.Equal(5, inputs[ioLinkMaster]);
            Assert.Equal(1, inputs[digitalInput]);
        }

        [Fact]
        public void S7400DimensionDetailsShowEachModuleWidth()
        {
            var graph = NewGraph();
            var device = NewDevice(graph, "S7_400", S7300Rail, S71500Di);

            var row = new CalculationServiceLocator().GetCalculationDetailsService(new DeviceType("S7_400", new DeviceFamily("F")), Catalogue.Products)
                .CalculateDetails("Limits.DeviceDimension", device, graph).Rows.Cast<DataRow>().Single();

            // The input module is 35 mm wide and has no height in the catalogue.
            Assert.Equal(35, ((CalculationResult)row["Limits.DeviceDimension.Width"]).ValueWithUnit.AsUnit(Unit.MilliMeter).AsDouble());
            // A catalogue entry without a height gives a null value, not zero.
            Assert.True(((CalculationResult)row["Limits.DeviceDimension.Height"]).ValueWithUnit.IsNull);
        }

        [Fact]
        public void Et200IspMaxSupplyCurrentIsNullUntilASupplyCarriesItsCurrent()
        {
            const string powerSupply = "6ES7505-0KA00-0AB0";
            var graph = NewGraph();
            var device = NewDevice(graph, "ET200_ISP", "6ES7590-1AB60-0AA0", powerSupply, powerSupply);

            // Plugged supplies without the "PowerSupplyCurrent" setting give no maximum.
            var withoutCurrent = Calculate("ET200_ISP", "Limits.PowerSupplyCurrent.Max", graph, device);
            Assert.True(withoutCurrent.ValueWithUnit.IsNull);

            // Only the last supply gets the current, as a double; the maximum is then 4.5 A, so
            // the other supply's missing setting no longer makes the result null.
            DeviceHelper.GetModulesPluggedInRacks(graph, device).Last().Properties.Add("PowerSupplyCurrent", 4.5);
            Assert.Equal(4.5, Calculate("ET200_ISP", "Limits.PowerSupplyCurrent.Max", graph, device).ValueWithUnit.AsUnit(Unit.Ampere).AsDouble());
        }

        [Fact]
        public void Et200S400VLoadGroupScanPassesAModuleOverTwoSlots()
        {
            var graph = NewGraph();
            var device = NewDevice(graph, "ET200_S", "6ES7590-1AB60-0AA0", S71500Cpu, S71500Di);
            var rack = DeviceHelper.GetRacks(graph, device).Single();
            // NewDevice already made slots 1 (CPU) and 2 (input module), so slots[0] is slot 3 and
            // slots[1] is slot 4.
            var slots = graph.CreateSlots(rack, new[] { "3", "4" }).ToList();
            // The input module takes slots 2 and 3; the next module goes into slot 4.
            SlotHelper.PlugArticle(graph, slots[0], DeviceHelper.GetModulesPluggedInRacks(graph, device).Single(m => m.Mlfb == S71500Di));

            // Wait gives up after 30 seconds, so a scan that never ends fails the test instead of
            // blocking the run; Result is read only after Wait returned true.
            var scan = Task.Run(() => CalculationServiceEt200S.CalculateLoadGroup400VIsFull(device, graph, slots[1], S71500Di, Catalogue.Products));
            Assert.True(scan.Wait(TimeSpan.FromSeconds(30)));
            Assert.False(scan.Result);
        }

        [Fact]
        public void MotionStatusFollowsTheSwitchAndTheCpuGroup()
        {
            var graph = NewGraph();
            var device = NewDevice(graph, "S7_300", S7300Rail, S7300Cpu);

            // Adding MotionEnabled next changes this same device, so the order of the two asserts
            // matters.
            Assert.Equal(MotionPerformance.Deactivated, MotionCalculationHelper.CalculateMotionStatus(Catalogue.Products, device, S7300Cpu));
            device.Properties.Add("MotionEnabled", true);
            Assert.Equal(MotionPerformance.NotSuitabled, MotionCalculationHelper.CalculateMotionStatus(Catalogue.Products, device, S7300Cpu));
        }
    }
}
