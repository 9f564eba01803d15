/*
 * Tests the WLAN link budget formulas in WlanDistanceConfigurationHelper. They cover free-space
 * loss over a distance and frequency, the mapping of a received level in dBm to a signal ratio in
 * percent, and the error status of the received signal and of the transmission reserve. Most
 * checks are pure calculations on fixed numbers, compared with the formula written out in the
 * test. The last test builds the calculator's root graph through WlanDistanceCalculatorFactory,
 * with XmlService and ProductSpecificService in a fresh container behind the service locator. It
 * switches the graph's Profinet option to see how the reserve thresholds move.
 */
using System;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.Business.SelectionTool.Specific.Services;
using Cyravex.SelectionTool.Platform.Data.XmlService;
using Cyravex.SelectionTool.Platform.Product;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Helper;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.WlanDistanceConfigurator;
using Cyravex.ServiceLocation;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Tests
{
    /// <summary>
    /// The link budget of a WLAN stretch by the formulas WlanDistanceConfigurationHelper states. The
    /// steps that read the device data (channel frequency, transmit power, antenna gain, cable
    /// attenuation and receiver sensitivity) go through 035's XmlProductService on the shipped data
    /// (WlanDistanceDataTests).
    /// </summary>
    public class WlanDistanceTests
    {
        /// <summary>
        /// The speed of light in m/s, used to turn a frequency into a wavelength, c / f.
        /// </summary>
        private const double LightSpeed = 299.792458E6;

        [Fact]
        public void AStretch_LosesWhatTheFreeSpaceFormulaStates_AndTheSignalIsRatedByIt()
        {
            // Distance in metres, frequency in MHz. The wavelength is 299792458 / 2.437e9 ≈ 0.1230
            // m and 4π·100 / 0.1230 ≈ 10215. Then 20·log10 of that is ≈ 80.18, returned negative
            // as a loss.
            var loss = WlanDistanceConfigurationHelper.CalcFreeSpaceLoss(100, 2437);

            Assert.Equal(-20 * Math.Log10(4 * Math.PI * 100 / (LightSpeed / 2437E6)), loss, 10);
            Assert.Equal(-80.18, loss, 2);
            // The same formula with the division by the wavelength written as a multiplication by
            // f / c, for 50 m at 5180 MHz.
            Assert.Equal(-20 * Math.Log10(4 * Math.PI * 50 * 5180E6 / LightSpeed), WlanDistanceConfigurationHelper.CalcFreeSpaceLoss(50, 5180), 10);
            // A zero distance yields 0 rather than the logarithm of zero.
            Assert.Equal(0.0, WlanDistanceConfigurationHelper.CalcFreeSpaceLoss(0, 2437));

            // 20 dBm EIRP without cables or gain reaches the receiver at -60.18 dBm.
            var received = 20 + loss;
            // Traced: -60.18 + 95 = 34.82, times 189 = 6580, plus 262 = 6842, over 100 = 68.42,
            // truncated by the int cast to 68.
            Assert.Equal((int)(((received + 95.0) * 189.0 + 262.0) / 100.0), WlanDistanceConfigurationHelper.CalcRecivedSignalRatio(received));
            Assert.Equal(68, WlanDistanceConfigurationHelper.CalcRecivedSignalRatio(received));
            // -60.18 dBm lies within the -65 to -40 dBm band the Profinet check below accepts.
            Assert.Equal(ErrorStatus.Ok, WlanDistanceConfigurationHelper.CalculateRecievedSignalErrorStatus(received, true, null, null, null));
        }

        [Theory]
        [InlineData(-30, 100)]
        [InlineData(-43, 100)]
        [InlineData(-43.5, 99)]
        [InlineData(-88, 15)]
        [InlineData(-88.5, 13)]
        [InlineData(-95, 0)]
        [InlineData(-120, 0)]
        public void SignalRatio_IsFullFrom43dBm_LinearAbove88_AndTwoPercentPerdBBelow(double signal, int ratio)
        {
            // From -43 dBm up the ratio is 100. Down to -88 it follows (s + 95)·189 + 262 over
            // 100, truncated: -43.5 gives 99.96 → 99 and -88 gives 15.85 → 15. Below that it is 2
            // per dB above -95: -88.5 gives 6.5·2 = 13, and it stays 0 from -95 down.
            Assert.Equal(ratio, WlanDistanceConfigurationHelper.CalcRecivedSignalRatio(signal));
        }

        [Fact]
        public void ProfinetSignal_MustLieBetweenMinus65AndMinus40dBm()
        {
            // Both borders, -40 and -65, belong to the Ok range; just outside either one is an
            // error.
            Assert.Equal(ErrorStatus.Error, WlanDistanceConfigurationHelper.CalculateRecievedSignalErrorStatus(-39.9, true, null, null, null));
            Assert.Equal(ErrorStatus.Ok, WlanDistanceConfigurationHelper.CalculateRecievedSignalErrorStatus(-40, true, null, null, null));
            Assert.Equal(ErrorStatus.Ok, WlanDistanceConfigurationHelper.CalculateRecievedSignalErrorStatus(-65, true, null, null, null));
            Assert.Equal(ErrorStatus.Error, WlanDistanceConfigurationHelper.CalculateRecievedSignalErrorStatus(-65.1, true, null, null, null));
        }

        [Fact]
        public void TransmissionReserve_IsRatedByTheProfinetModeOfTheSettings()
        {
            var container = new UnityContainer();
            container.RegisterType<IXmlService, XmlService>(new ContainerControlledLifetimeManager());
            container.RegisterType<IProductSpecificService, ProductSpecificService>(new ContainerControlledLifetimeManager());
            // Each resolve creates a new ServiceLocatorService over the same container, so the
            // registered singletons stay shared.
            ServiceLocator.SetAction(() => new ServiceLocatorService(container));
            var model = new WlanDistanceCalculatorFactory(new WlanDistanceConfiguratorMetaInfos(null, null, null, null, null, null)).CreateRootGraph();
            var profinet = WlanDistanceStructureHelper.GetProfiNetOption(model);

            // With the default Profinet option even 30 dB of reserve is rated an error.
            Assert.Equal(ErrorStatus.Error, WlanDistanceConfigurationHelper.CalculateTransmissionReserveErrorStatus(model, 30));
            // With DCF, 20 dB is Ok and 10 dB still a warning, while 9.9 dB is an error.
            profinet.Value = ProfinetPair.ProfinetDcf.TextId;
            Assert.Equal(ErrorStatus.Ok, WlanDistanceConfigurationHelper.CalculateTransmissionReserveErrorStatus(model, 20));
            Assert.Equal(ErrorStatus.Warning, WlanDistanceConfigurationHelper.CalculateTransmissionReserveErrorStatus(model, 10));
            Assert.Equal(ErrorStatus.Error, WlanDistanceConfigurationHelper.CalculateTransmissionReserveErrorStatus(model, 9.9));
            profinet.Value = ProfinetPair.ProfinetIPcf.TextId;
            // The reserve against the fixed -65 dBm border: a signal of -65 dBm leaves 0 dB.
            Assert.Equal(ErrorStatus.Ok, WlanDistanceConfigurationHelper.CalculateTransmissionReserveErrorStatus(model, 0));
            Assert.Equal(ErrorStatus.Error, WlanDistanceConfigurationHelper.CalculateTransmissionReserveErrorStatus(model, -1));
            // With IPCF set and the other inputs null, the reserve for a -60 dBm signal comes out
            // 0.
            Assert.Equal(0, WlanDistanceConfigurationHelper.CalculateTransmissionReserve(null, model, "", -60, null));
        }
    }
}
