using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.ArticleProperties.Values;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Calculation.Motion
{
    /// <summary>
    ///     Helper class for motion calculation
    /// </summary>
    public static class MotionCalculationHelper
    {
        /// <summary>
        ///     The default network load
        /// </summary>
        private static readonly ValueWithUnit DefaultNetworkLoad = ValueWithUnit.Create(25, Unit.Percent);

        /// <summary>
        ///     Credit Mapping
        /// </summary>
        private static readonly IDictionary<string, string> CreditMappings = new Dictionary<string, string>()
        {
            { "RotationAxisNumber", "MotionControlRotationAxisCredit" },
            { "PositionAxisNumber", "MotionControlPositionAxisCredit" },
            { "SynchronizationAxisNumber", "MotionControlSynchronizationAxisCredit" },
            { "ExternalEncoderNumber", "MotionControlExternalEncoderCredit" },
            { "MeasuringInputNumber", "MotionControlMeasuringInputCredit" },
            { "OutputCam", "MotionControlOutputCamCredit" },
            { "CamTrackNumber", "MotionControlCamTrackCredit" }
        };

        /// <summary>
        /// Calculates the credit usages.
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="device">The device.</param>
        /// <param name="cpuMlfb">The cpu MLFB.</param>
        /// <returns></returns>
        private static ValueWithUnit CalculateCreditUsages(IProductService productService, Device device, string cpuMlfb)
        {
            var creditUsages = ValueWithUnit.Create(0d, Unit.Number);

            // The keys are device property names and the values are the CPU article property names
            // that hold the credit per item.
            foreach (var creditMapping in CreditMappings)
            {
                var deviceValue = device.Properties.GetKeyValueAsInt32(creditMapping.Key);
                // A device property that is absent is skipped and adds no credit. A property that
                // is present throws when the CPU article lacks the matching credit value, even if
                // the count is zero.
                if (deviceValue != null)
                {
                    var cpuValue = productService.GetArticlePropertyValue(cpuMlfb, creditMapping.Value);
                    if (cpuValue.IsNull)
                    {
                        throw new ArgumentNullException(@"creditValue");
                    }

                    // Each used feature adds its device count times the per-item credit of the CPU
                    // article. For example, 2 position axes at 3 credits plus 1 encoder at 1
                    // credit gives 7.
                    creditUsages += ValueWithUnit.Create(deviceValue.Value, Unit.Number)*cpuValue;
                }
            }

            return creditUsages;
        }

        /// <summary>
        /// Calculates the detailed motion cpu load.
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="device">The device.</param>
        /// <returns></returns> 
        public static DataTable CalculateDetailedMotionCpuLoad(IProductService productService, ISolutionGraph solutionGraph, Device device)
        {
            // The two column identifiers give the table its width, one description cell and one
            // value cell per row.
            string[] columnNames =
            {
                    "Limits.MotionCpuLoad.Typic.Load",
                    "Limits.MotionCpuLoad.Typic"
                };

            var cpuMlfb = CalculationHelper.GetCpuMlfb(device,solutionGraph,productService);

            if (string.IsNullOrEmpty(cpuMlfb))
            {
                // Without a CPU, the returned table has no columns or rows, unlike the two-column
                // table built below.
                return new DataTable();
            }

            var dataTable = DetailedCalculationHelper.GetEmptyDataTableWithColumns(columnNames.Length,
                columnNames);

            var motionLoad = CalculateMotionCpuLoad(productService, device, cpuMlfb);
            // A null load is replaced with zero so that the motion row is always present in the
            // table.
            if (motionLoad.IsNull)
            {
                motionLoad = ValueWithUnit.Create(0, Unit.Number);
            }
            // IsTextId marks the cell value as a text identifier rather than a literal value.
            var calculationResultMotion = new CalculationResult(ValueWithUnit.Create("Limits.Motion", Unit.String))
            {
                IsTextId = true,

            };
            // The load is shown as a percentage rounded to a whole number.
            var calculationResultMotionLoad = new CalculationResult(motionLoad.AsUnit(Unit.Percent).Round(0));

            dataTable.Rows.Add(calculationResultMotion, calculationResultMotionLoad);

            var calculationResultCommunicationDescription = new CalculationResult(ValueWithUnit.Create("Limits.Motion.Communictation", Unit.String))
            {
                IsTextId = true,
            };
            // The communication row always shows the fixed default network load; it is not
            // calculated from the device.
            var calculationResultCommunicationLoad = new CalculationResult(DefaultNetworkLoad);

            dataTable.Rows.Add(calculationResultCommunicationDescription, calculationResultCommunicationLoad);

            return dataTable;
        }

        /// <summary>
        ///     Calculates the motion base.
        /// </summary>
        /// <param name="cpuBaseLoad">The cpu base load.</param>
        /// <param name="cpuAxisFactor">The cpu rotation axis factor.</param>
        /// <param name="technologyCount">The technology count.</param>
        /// <returns></returns>
        private static ValueWithUnit CalculateMotionBase(ValueWithUnit cpuBaseLoad, ValueWithUnit cpuAxisFactor, ValueWithUnit technologyCount)
        {
            // This is the base load plus the per-item factor times the count. For example, a base
            // of 0.2 and a factor of 0.1 with 4 axes gives 0.2 + 0.4 = 0.6. Callers pass only a
            // non-zero count, so the base load is charged only when at least one item exists.
            return cpuBaseLoad + cpuAxisFactor * technologyCount;
        }

        /// <summary>
        ///     Calculates the cam tracks.
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="device">The device.</param>
        /// <param name="cpuMlfb">The mlfb.</param>
        /// <returns></returns>
        private static ValueWithUnit CalculateMotionCamTrack(IProductService productService, Device device, string cpuMlfb)
        {
            // The cam-track share needs both the track count and the OC count on the device.
            // Either one missing makes the share null, which makes the whole motion time null.
            var camTrackCountOption = device.Properties.GetKeyValueAsInt32("CamTrackNumber");
            if (camTrackCountOption == null)
            {
                return ValueWithUnit.CreateNull(Unit.MilliSecond);
            }

            var camOcCountOption = device.Properties.GetKeyValueAsInt32("CamOcNumber");
            if (camOcCountOption == null)
            {
                return ValueWithUnit.CreateNull(Unit.MilliSecond);
            }

            var cpuBaseLoad = productService.GetArticlePropertyValue(cpuMlfb, "MotionControlCamTrackBaseLoad");
            if (cpuBaseLoad.IsNull)
            {
                return ValueWithUnit.CreateNull(Unit.Second);
            }

            var camTrackFactor = productService.GetArticlePropertyValue(cpuMlfb, "MotionControlCamTrackFactor");
            if (camTrackFactor.IsNull)
            {
                return ValueWithUnit.CreateNull(Unit.Second);
            }

            var camCountFactor = productService.GetArticlePropertyValue(cpuMlfb, "MotionControlCamTrackFactorOC");
            if (camCountFactor.IsNull)
            {
                return ValueWithUnit.CreateNull(Unit.Second);
            }

            var camTrackCount = ValueWithUnit.Create(camTrackCountOption.Value, Unit.Number);
            // A zero count returns zero rather than the base load, so a feature that is not used
            // costs nothing. This check runs after the article lookups, so a missing article
            // property still gives null even when the count is zero.
            if (camTrackCount.NumberValueIsEqual(0))
            {
                return ValueWithUnit.Create(0, Unit.MilliSecond);
            }

            var camOcCount = ValueWithUnit.Create(camOcCountOption.Value, Unit.Number);
            // Either count being zero zeroes the whole cam-track share, including its base load
            // and the other term.
            if (camOcCount.NumberValueIsEqual(0))
            {
                return ValueWithUnit.Create(0, Unit.MilliSecond);
            }

            return CalculateMotionCamTrackBase(cpuBaseLoad, camTrackFactor, camTrackCount, camCountFactor, camOcCount);
        }

        /// <summary>
        ///     Calculates the motion base.
        /// </summary>
        /// <param name="cpuBaseLoad">The cpu base load.</param>
        /// <param name="camTrackFactor">The cam track factor.</param>
        /// <param name="camTrackCount">The cam track count.</param>
        /// <param name="camCountFactor">The cam count factor.</param>
        /// <param name="camCount">The cam count.</param>
        /// <returns></returns>
        private static ValueWithUnit CalculateMotionCamTrackBase(ValueWithUnit cpuBaseLoad, ValueWithUnit camTrackFactor, ValueWithUnit camTrackCount, ValueWithUnit camCountFactor, ValueWithUnit camCount)
        {
            // Like the axis formula, but with two counted terms. For example, base 0.5, track
            // factor 0.1 with 3 tracks, and OC factor 0.2 with 2 cams gives 0.5 + 0.3 + 0.4 = 1.2.
            return cpuBaseLoad + camTrackFactor * camTrackCount + camCountFactor * camCount;
        }

        /// <summary>
        ///     Calculates the cpu load for motion.
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="device">The device.</param>
        /// <param name="cpuMlfb">The cpu MLFB.</param>
        /// <returns></returns>
        public static ValueWithUnit CalculateMotionCpuLoad(IProductService productService, Device device, string cpuMlfb)
        {
            var motionLast = CalculateMotionLast(productService, device, cpuMlfb);

            var motionCpuCycle = device.Properties.GetKeyValueAsInt32("MotionTakt");

            // A zero cycle is rejected here so the division below never divides by zero. A missing
            // cycle or motion time gives a null percent rather than a number.
            if (motionLast.IsNull || motionCpuCycle == null || motionCpuCycle == 0)
            {
                return ValueWithUnit.CreateNull(Unit.Percent);
            }

            // The load is the summed motion time per cycle divided by the cycle length in
            // milliseconds. For example, 3 ms of motion work in a 6 ms cycle gives 0.5, which
            // shows as 50 %.
            return motionLast / ValueWithUnit.Create(motionCpuCycle.Value, Unit.MilliSecond);
        }

        /// <summary>
        /// Calculates the motion cpu load sum.
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public static ValueWithUnit CalculateMotionCpuLoadSum(IProductService productService, ISolutionGraph solutionGraph,Device device)
        {
            var cpuMlfb = CalculationHelper.GetCpuMlfb(device, solutionGraph, productService);

            if (string.IsNullOrEmpty(cpuMlfb))
            {
                return ValueWithUnit.CreateNull(Unit.Number);
            }

            // A fixed 25 % network share is always added on top of the motion load.
            return CalculateMotionCpuLoad(productService,device, cpuMlfb) + DefaultNetworkLoad;
        }

        /// <summary>
        ///     Calculates the external encoders.
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="device">The device.</param>
        /// <param name="cpuMlfb">The cpu MLFB.</param>
        /// <returns></returns>
        private static ValueWithUnit CalculateMotionExternalEncoder(IProductService productService,
            Device device, string cpuMlfb)
        {
            var externalEncoderCountOption = device.Properties.GetKeyValueAsInt32("ExternalEncoderNumber");
            if (externalEncoderCountOption == null)
            {
                return ValueWithUnit.CreateNull(Unit.MilliSecond);
            }

            var cpuBaseLoad = productService.GetArticlePropertyValue(cpuMlfb,
                "MotionControlExternalEncoderBaseLoad");
            if (cpuBaseLoad.IsNull)
            {
                return ValueWithUnit.CreateNull(Unit.Second);
            }

            var cpuExternalEncoderFactor = productService.GetArticlePropertyValue(cpuMlfb,
                "MotionControlExternalEncoderFactor");
            if (cpuExternalEncoderFactor.IsNull)
            {
                return ValueWithUnit.CreateNull(Unit.Second);
            }

            var externalEncoderCount = ValueWithUnit.Create(externalEncoderCountOption.Value, Unit.Number);
            if (externalEncoderCount.NumberValueIsEqual(0))
            {
                return ValueWithUnit.Create(0, Unit.MilliSecond);
            }

            return CalculateMotionBase(cpuBaseLoad, cpuExternalEncoderFactor, externalEncoderCount);
        }

        /// <summary>
        ///     Calculates the motion last.
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="device">The device.</param>
        /// <param name="cpuMlfb">The cpu MLFB.</param>
        /// <returns></returns>
        public static ValueWithUnit CalculateMotionLast(IProductService productService, Device device, string cpuMlfb)
        {
            // Every part below needs a CPU article, so an empty identifier gives null straight
            // away.
            if (String.IsNullOrEmpty(cpuMlfb))
            {
                return ValueWithUnit.CreateNull(Unit.MilliSecond);
            }

            // Disabled motion gives null rather than zero, and callers treat null as "no load to
            // rate".
            if (!IsMotionEnabled(device))
            {
                return ValueWithUnit.CreateNull(Unit.MilliSecond);
            }

            var motionRotationAxis = CalculateMotionRotationAxis(productService, device, cpuMlfb);
            if (motionRotationAxis.IsNull)
            {
                return ValueWithUnit.CreateNull(Unit.MilliSecond);
            }

            var motionPositionAxis = CalculateMotionPositionAxis(productService, device, cpuMlfb);
            if (motionPositionAxis.IsNull)
            {
                return ValueWithUnit.CreateNull(Unit.MilliSecond);
            }

            var motionSynchronizationAxis = CalculateMotionSynchonizationAxis(productService,device,cpuMlfb);
            if (motionSynchronizationAxis.IsNull)
            {
                return ValueWithUnit.CreateNull(Unit.MilliSecond);
            }

            var motionExternalEncoder = CalculateMotionExternalEncoder(productService,device, cpuMlfb);
            if (motionExternalEncoder.IsNull)
            {
                return ValueWithUnit.CreateNull(Unit.MilliSecond);
            }

            var motionMeasuringInput = CalculateMotionMeasuringInput(productService,device, cpuMlfb);
            if (motionMeasuringInput.IsNull)
            {
                return ValueWithUnit.CreateNull(Unit.MilliSecond);
            }

            var motionOutputCam = CalculateMotionOutputCam(productService,device, cpuMlfb);
            if (motionOutputCam.IsNull)
            {
                return ValueWithUnit.CreateNull(Unit.MilliSecond);
            }

            var motionCamTrack = CalculateMotionCamTrack(productService,device, cpuMlfb);
            if (motionCamTrack.IsNull)
            {
                return ValueWithUnit.CreateNull(Unit.MilliSecond);
            }

            // Reaching this line means all seven parts are non-null. Any null part returns null
            // above, so one missing article property voids the whole motion time, not just its own
            // share.
            return motionRotationAxis + motionPositionAxis + motionSynchronizationAxis + motionExternalEncoder + motionMeasuringInput + motionOutputCam + motionCamTrack;
        }

        /// <summary>
        ///     Calculates the measuring inputs.
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="device">The device.</param>
        /// <param name="cpuMlfb">The cpu MLFB.</param>
        /// <returns></returns>
        private static ValueWithUnit CalculateMotionMeasuringInput(IProductService productService, Device device, string cpuMlfb)
        {
            var measuringInputCountOption = device.Properties.GetKeyValueAsInt32("MeasuringInputNumber");
            if (measuringInputCountOption == null)
            {
                return ValueWithUnit.CreateNull(Unit.MilliSecond);
            }

            var cpuBaseLoad = productService.GetArticlePropertyValue(cpuMlfb, "MotionControlMeasuringInputBaseLoad");
            if (cpuBaseLoad.IsNull)
            {
                return ValueWithUnit.CreateNull(Unit.Second);
            }

            var cpuMeasuringInputsFactor = productService.GetArticlePropertyValue(cpuMlfb,
                "MotionControlMeasuringInputFactor");
            if (cpuMeasuringInputsFactor.IsNull)
            {
                return ValueWithUnit.CreateNull(Unit.Second);
            }

            var measuringInputCount = ValueWithUnit.Create(measuringInputCountOption.Value, Unit.Number);
            if (measuringInputCount.NumberValueIsEqual(0))
            {
                return ValueWithUnit.Create(0, Unit.MilliSecond);
            }

            return CalculateMotionBase(cpuBaseLoad, cpuMeasuringInputsFactor, measuringInputCount);
        }

        /// <summary>
        ///     Calculates the output cams.
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="device">The device.</param>
        /// <param name="cpuMlfb">The cpu MLFB.</param>
        /// <returns></returns>
        private static ValueWithUnit CalculateMotionOutputCam(IProductService productService, Device device,
            string cpuMlfb)
        {
            var outputCamCountOption = device.Properties.GetKeyValueAsInt32("OutputCam");
            if (outputCamCountOption == null)
            {
                return ValueWithUnit.CreateNull(Unit.MilliSecond);
            }

            var cpuOutputCamBaseLoad = productService.GetArticlePropertyValue(cpuMlfb,
                "MotionControlOutputCamBaseLoad");
            if (cpuOutputCamBaseLoad.IsNull)
            {
                return ValueWithUnit.CreateNull(Unit.Second);
            }

            var cpuOutputCamFactor = productService.GetArticlePropertyValue(cpuMlfb,
                "MotionControlOutputCamFactor");
            if (cpuOutputCamFactor.IsNull)
            {
                return ValueWithUnit.CreateNull(Unit.Second);
            }

            var outputCamCount = ValueWithUnit.Create(outputCamCountOption.Value, Unit.Number);
            if (outputCamCount.NumberValueIsEqual(0))
            {
                return ValueWithUnit.Create(0, Unit.MilliSecond);
            }

            return CalculateMotionBase(cpuOutputCamBaseLoad, cpuOutputCamFactor, outputCamCount);
        }

        /// <summary>
        ///     Calculates the position axis.
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="device">The device.</param>
        /// <param name="cpuMlfb">The cpu MLFB.</param>
        /// <returns></returns>
        private static ValueWithUnit CalculateMotionPositionAxis(IProductService productService, Device device,
            string cpuMlfb)
        {
            var positionAxisCountOption = device.Properties.GetKeyValueAsInt32("PositionAxisNumber");
            if (positionAxisCountOption == null)
            {
                return ValueWithUnit.CreateNull(Unit.MilliSecond);
            }

            var cpuPositionAxisBaseLoad = productService.GetArticlePropertyValue(cpuMlfb,
                "MotionControlPositionAxisBaseLoad");
            if (cpuPositionAxisBaseLoad.IsNull)
            {
                return ValueWithUnit.CreateNull(Unit.Second);
            }

            var cpuPositionAxisFactor = productService.GetArticlePropertyValue(cpuMlfb,
                "MotionControlPositionAxisFactor");
            if (cpuPositionAxisFactor.IsNull)
            {
                return ValueWithUnit.CreateNull(Unit.Second);
            }

            var positionAxisCount = ValueWithUnit.Create(positionAxisCountOption.Value, Unit.Number);
            if (positionAxisCount.NumberValueIsEqual(0))
            {
                return ValueWithUnit.Create(0, Unit.MilliSecond);
            }

            return CalculateMotionBase(cpuPositionAxisBaseLoad, cpuPositionAxisFactor, positionAxisCount);
        }

        /// <summary>
        ///     Calculates the rotation axis.
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="device">The device.</param>
        /// <param name="cpuMlfb">The cpu MLFB.</param>
        /// <returns></returns>
        private static ValueWithUnit CalculateMotionRotationAxis(IProductService productService, Device device,
            string cpuMlfb)
        {
            var rotationAxisCountOption = device.Properties.GetKeyValueAsInt32("RotationAxisNumber");
            if (rotationAxisCountOption == null)
            {
                return ValueWithUnit.CreateNull(Unit.MilliSecond);
            }

            var cpuRotationAxisBaseLoad = productService.GetArticlePropertyValue(cpuMlfb,
                "MotionControlRotationAxisBaseLoad");
            if (cpuRotationAxisBaseLoad.IsNull)
            {
                return ValueWithUnit.CreateNull(Unit.Second);
            }

            var cpuRotationAxisFactor = productService.GetArticlePropertyValue(cpuMlfb,
                "MotionControlRotationAxisFactor");
            if (cpuRotationAxisFactor.IsNull)
            {
                return ValueWithUnit.CreateNull(Unit.Second);
            }

            var rotationAxisCount = ValueWithUnit.Create(rotationAxisCountOption.Value, Unit.Number);
            if (rotationAxisCount.NumberValueIsEqual(0))
            {
                return ValueWithUnit.Create(0, Unit.MilliSecond);
            }

            return CalculateMotionBase(cpuRotationAxisBaseLoad, cpuRotationAxisFactor, rotationAxisCount);
        }

        /// <summary>
        ///     Calculates the status.
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="device">The device.</param>
        /// <param name="cpuMlfb">The cpu MLFB.</param>
        /// <returns></returns>
        public static MotionPerformance CalculateMotionStatus(IProductService productService, Device device,
            string cpuMlfb)
        {
            // The checks run in a fixed order and the first match decides the status. Disabled
            // motion, unsuitable CPUs and limit violations win over any load rating.
            if (!IsMotionEnabled(device))
            {
                return MotionPerformance.Deactivated;
            }

            // Articles in this group cannot run motion at all, whatever the load.
            if (productService.IsMemberOfArticleGroup(cpuMlfb, "NoMotion"))
            {
                return MotionPerformance.NotSuitabled;
            }

            // This call and the cam-disc check below can throw when the CPU article lacks its
            // credit values.
            if (IsCpuMotionCreditSystemExceeded(productService,device, cpuMlfb))
            {
                return MotionPerformance.CreditSystemLimitExceeded;
            }

            if (IsCamDiscUsageNotFulfilled(productService, device,cpuMlfb))
            {
                return MotionPerformance.CamDiscUsageNotFulFilled;
            }

            // A missing technology CPU yields Undefined, the same status as an overload on a CPU
            // without the overload flag.
            if (IsTechnologyCpuRequirementNotFulFilled(productService, device, cpuMlfb))
            {
                return MotionPerformance.Undefined;
            }

            var motionCpuLoad = CalculateMotionCpuLoad(productService,device, cpuMlfb);

            // Motion is enabled at this point, but an incomplete load calculation is still
            // reported as Deactivated.
            if (motionCpuLoad.IsNull)
            {
                return MotionPerformance.Deactivated;
            }

            // A load up to and including 50 % is rated Optimal, and a load up to and including 75
            // % is rated CpuLoad.
            if (motionCpuLoad <= ValueWithUnit.Create(50, Unit.Percent))
            {
                return MotionPerformance.Optimal;
            }

            if (motionCpuLoad <= ValueWithUnit.Create(75, Unit.Percent))
            {
                return MotionPerformance.CpuLoad;
            }

            // Above 75 %, the article flag decides between CpuLoadNotFulFilled and Undefined.
            return IsCpuNoDisableByOverloadForMotion(productService, cpuMlfb)
                ? MotionPerformance.CpuLoadNotFulFilled
                : MotionPerformance.Undefined;
        }

        /// <summary>
        ///     Calculates the synchonization axis.
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="device">The device.</param>
        /// <param name="cpuMlfb">The cpu MLFB.</param>
        /// <returns></returns>
        private static ValueWithUnit CalculateMotionSynchonizationAxis(IProductService productService, Device device,
            string cpuMlfb)
        {
            var synchronizationAxisCountOption = device.Properties.GetKeyValueAsInt32("SynchronizationAxisNumber");
            if (synchronizationAxisCountOption == null)
            {
                return ValueWithUnit.CreateNull(Unit.MilliSecond);
            }

            var cpuBaseLoad = productService.GetArticlePropertyValue(cpuMlfb,
                "MotionControlSynchronizationAxisBaseLoad");
            if (cpuBaseLoad.IsNull)
            {
                return ValueWithUnit.CreateNull(Unit.Second);
            }

            var cpuSynchronizationAxisFactor = productService.GetArticlePropertyValue(cpuMlfb,
                "MotionControlSynchronizationAxisFactor");
            if (cpuSynchronizationAxisFactor.IsNull)
            {
                return ValueWithUnit.CreateNull(Unit.Second);
            }

            var synchronizationAxisCount = ValueWithUnit.Create(synchronizationAxisCountOption.Value, Unit.Number);
            if (synchronizationAxisCount.NumberValueIsEqual(0))
            {
                return ValueWithUnit.Create(0, Unit.MilliSecond);
            }

            return CalculateMotionBase(cpuBaseLoad, cpuSynchronizationAxisFactor, synchronizationAxisCount);
        }

        /// <summary>
        /// Gets the cam disc number.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public static ValueWithUnit GetCamDiscNumber(Device device)
        {
            // A missing property gives a null number. Callers decide whether null means zero cam
            // discs.
            var camDiscNumber = device.Properties.GetKeyValueAsInt32("CamDiscNumber");

            if (camDiscNumber == null)
            {
                return ValueWithUnit.CreateNull(Unit.Number);
            }

            return ValueWithUnit.Create(camDiscNumber.Value, Unit.Number);
        }

        /// <summary>
        /// Determines whether [is article CPU] [the specified mlfb].
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="mlfb">The mlfb.</param>
        /// <returns>
        ///   <c>true</c> if [is article CPU] [the specified mlfb]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsArticleCpu(IProductService productService, string mlfb)
        {
            return productService.IsMemberOfArticleGroup(mlfb, "Cpu");
        }

        /// <summary>
        /// Determines whether [is article technology CPU] [the specified mlfb].
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="mlfb">The mlfb.</param>
        /// <returns>
        ///   <c>true</c> if [is article technology CPU] [the specified mlfb]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsArticleTechnologyCpu(IProductService productService,string mlfb)
        {
            return productService.IsMemberOfArticleGroup(mlfb, "CpuTechnology");
        }

        /// <summary>
        ///     Determines whether [is cam disc usage not fulfilled] [the specified cpu].
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="device">The device.</param>
        /// <param name="cpuMlfb">The cpu MLFB.</param>
        /// <returns>
        ///     <c>true</c> if [is cam disc usage not fulfilled] [the specified cpu]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsCamDiscUsageNotFulfilled(IProductService productService, Device device, string cpuMlfb)
        {
            if (string.IsNullOrEmpty(cpuMlfb))
            {
                return false;
            }

            if (!IsArticleCpu(productService,cpuMlfb))
            {
                return false;
            }

            var deviceCamDiscNumber = GetCamDiscNumber(device);

            var camDiscNumberValue = ValueWithUnit.Create(0, Unit.Number);

            if (!deviceCamDiscNumber.IsNull)
            {
                camDiscNumberValue = deviceCamDiscNumber;
            }

            var isTechnologyCpu = IsArticleTechnologyCpu(productService, cpuMlfb);

            // Any cam disc on a CPU outside the technology group fails at once, whatever its
            // credit says. A missing device value counts as zero here.
            if (camDiscNumberValue > ValueWithUnit.Create(0, Unit.Number) && !isTechnologyCpu)
            {
                return true;
            }

            var maxCamDiscCreditCount = productService.GetArticlePropertyValue(cpuMlfb, "MotionControlCamDiscCredit");
            if (maxCamDiscCreditCount.IsNull)
            {
                // The credit lookup only happens for technology CPUs or when there are no cam
                // discs, so only those paths can throw when the credit is missing.
                throw new ArgumentNullException(@"maxCamDiscCreditCount");
            }

            // The comparison is strict, so using exactly the credited number of cam discs is
            // allowed.
            return maxCamDiscCreditCount < camDiscNumberValue;
        }

        /// <summary>
        ///     Determines whether [has cpu motion credit system exceeded] [the specified cpu].
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="device">The device.</param>
        /// <param name="cpuMlfb">The cpu MLFB.</param>
        /// <returns>
        ///     <c>true</c> if [has cpu motion credit system exceeded] [the specified cpu]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsCpuMotionCreditSystemExceeded(IProductService productService, Device device, string cpuMlfb)
        {
            if (string.IsNullOrEmpty(cpuMlfb))
            {
                return false;
            }

            if (!IsArticleCpu(productService, cpuMlfb))
            {
                return false;
            }

            var cpuMaxCredit = productService.GetArticlePropertyValue(cpuMlfb, "MotionControlCpuMaxCredit");
            if (cpuMaxCredit.IsNull)
            {
                // A CPU article without a maximum credit throws instead of returning a result.
                // Non-CPU articles and empty identifiers return false before reaching this point.
                throw new ArgumentNullException(@"cpuMaxCredits");
            }

            var creditUsages = CalculateCreditUsages(productService, device, cpuMlfb);

            // The comparison is strict, so usage exactly equal to the maximum still passes.
            return cpuMaxCredit < creditUsages;
        }

        /// <summary>
        /// Determines whether [is cpu no disable by overload for motion] [the specified cpu MLFB].
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="cpuMlfb">The cpu MLFB.</param>
        /// <returns>
        ///   <c>true</c> if [is cpu no disable by overload for motion] [the specified cpu MLFB]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsCpuNoDisableByOverloadForMotion(IProductService productService, string cpuMlfb)
        {
            // The overload flag is read from the article; how a missing value converts is left to
            // AsBool.
            return productService.GetArticlePropertyValue(cpuMlfb, "NoDisableByOverload").AsBool();
        }

        /// <summary>
        /// Determines whether [is CPU plugged] [the specified solution graph].
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="device">The device.</param>
        /// <returns>
        ///   <c>true</c> if [is CPU plugged] [the specified solution graph]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsCpuPlugged(IProductService productService, ISolutionGraph solutionGraph,Device device)
        {
            // The CPU counts as plugged when any module of the device belongs to the CPU article
            // group.
            return DeviceHelper.GetModules(solutionGraph, device, false)
                .FirstOrDefault(mod => IsArticleCpu(productService,mod.Mlfb)) != null;
        }

        /// <summary>
        /// Determines whether [is device synchronization functionality absolute] [the specified device].
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>
        ///   <c>true</c> if [is device synchronization functionality absolute] [the specified device]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsDeviceSynchronizationFunctionalityAbsolute(Device device)
        {
            var deviceKeyValue =
                device.Properties.GetKeyValue("SynchronizationFunctionality") as string;

            if (string.IsNullOrEmpty(deviceKeyValue))
            {
                return false;
            }

            // This is an exact, case-sensitive match against the full option text.
            return deviceKeyValue == "SynchronizationFunctionality.Absolute";
        }

        /// <summary>
        /// Determines whether [is motion enabled] [the specified device].
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>
        ///   <c>true</c> if [is motion enabled] [the specified device]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsMotionEnabled(Device device)
        {
            return device.Properties.GetKeyValueAsBool("MotionEnabled");
        }

        /// <summary>
        /// Determines whether [is technology CPU plugged] [the specified solution graph].
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="device">The device.</param>
        /// <returns>
        ///   <c>true</c> if [is technology CPU plugged] [the specified solution graph]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsTechnologyCpuPlugged(IProductService productService, ISolutionGraph solutionGraph, Device device)
        {
            // The technology CPU counts as plugged when any module of the device belongs to the
            // technology CPU group.
            return DeviceHelper.GetModules(solutionGraph, device, false)
                .FirstOrDefault(mod => IsArticleTechnologyCpu(productService,mod.Mlfb)) != null;
        }

        /// <summary>
        /// Determines whether [is technology cpu requirement not fulfilled] [the specified product service].
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="device">The device.</param>
        /// <param name="cpuMlfb">The cpu MLFB.</param>
        /// <returns>
        ///   <c>true</c> if [is technology cpu requirement not fulfilled] [the specified product service]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsTechnologyCpuRequirementNotFulFilled(IProductService productService, Device device, string cpuMlfb)
        {
            if (string.IsNullOrEmpty(cpuMlfb))
            {
                return false;
            }

            var camDiscNumber = GetCamDiscNumber(device);

            var isSynchronizationAbsolute = IsDeviceSynchronizationFunctionalityAbsolute(device);

            // The technology CPU is required only when synchronization is absolute or at least one
            // cam disc is configured.
            if (!isSynchronizationAbsolute && !(camDiscNumber > ValueWithUnit.Create(0, Unit.Number)))
            {
                return false;
            }

            var isCpu = IsArticleCpu(productService, cpuMlfb);
            var isTechnology = IsArticleTechnologyCpu(productService,cpuMlfb);

            // An article that is not a CPU never fails this requirement; only a plain CPU outside
            // the technology group does.
            return isCpu && !isTechnology;
        }
    }
}
