/*
 * Checks single triggered actions of the IWLAN system configurator on its model. Each test builds
 * its own factory and root graph over Services.Wrapper(), so answers never carry over between
 * tests. It then shows and sets the options that earlier rules would have left, runs one action
 * (or a processor holding only one action), and reads the options or accessory counts that action
 * leaves. The Answer helpers do the showing and setting.
 */
using System.Linq;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.AccessPointSelector;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.AntennaSelector;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.AntennaSelector;
using Xunit;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Tests
{
    /// <summary>
    /// Triggered actions of the system configurator run on its model, with the options shown and answered
    /// as the rules before them leave them: the access point count of the radiating cable, and the antenna
    /// counts that the chosen devices allow.
    /// </summary>
    public class IwlanSystemConfiguratorTests
    {
        /// <summary>
        /// The inject position answer used in every case of the access point count theory; the
        /// segment lengths in its comments are for this end feed.
        /// </summary>
        private const string End = "IwlanConfigurator.AccessPointSelector.RCoaxInjectPosition.End";

        /// <summary>
        /// Makes the option visible before giving it a value, so it stands as shown and answered;
        /// the bool overload below does the same for yes/no options.
        /// </summary>
        private static void Answer(UserSelectionConfiguratorOptionalString option, string value)
        {
            option.Visible = true;
            option.Value = value;
        }

        private static void Answer(UserSelectionConfiguratorOptionalBool option, bool value)
        {
            option.Visible = true;
            option.Value = value;
        }

        // End feed at 2.4 GHz over 555 m: the segment is 187.301 m less the access line scaled by its
        // factor (17 m of line count as 53 m), and each segment gets one access point.
        [Theory]
        // Inside, no feed-through, 0.3 m antenna cable: the line counts as 1 m, 184 m segments.
        [InlineData(false, false, "IwlanConfigurator.CableLength.Length03", null, null, null, 4)]
        // Outside through a feed-through: 5 m to the bushing, 10 m to the LP and 2 m to the antenna
        // make 17 m, 134 m segments.
        [InlineData(true, true, null, "IwlanConfigurator.CableLength.Length05", "IwlanConfigurator.CableLength.Length10", "IwlanConfigurator.CableLength.Length02", 5)]
        public void TheAccessLine_ShortensTheSegmentsThatGetAnAccessPointEach(bool bushing, bool outside, string apAntenna, string apBushing, string ssdLp, string lpAntenna, int accessPoints)
        {
            var factory = new IwlanSystemConfiguratorFactory(Services.Wrapper());
            var model = factory.CreateRootGraph();
            Answer(model.GetNeedRcoaxOption(), true);
            Answer(model.GetRCoaxInjectPositionOption(), End);
            Answer(model.GetRCoaxFrequencyOption(), "IwlanConfigurator.Frequency.Frequency24");
            // The length option is neither a string nor a bool option, so it is shown and set here
            // rather than through Answer.
            model.GetRCoaxLengthOption().Visible = true;
            model.GetRCoaxLengthOption().Value = 555;
            Answer(model.GetRCoaxCabinetBushingOption(), bushing);
            Answer(model.GetRCoaxIsPlacedOutsideOption(), outside);
            // Pairs each cable length option with its InlineData value: null hides the option,
            // anything else answers it. The inside case answers only the access point antenna
            // cable, and the outside case answers the other three.
            foreach (var cable in new[] { (model.GetRCoaxApAntennaCableLengthOption(), apAntenna), (model.GetRCoaxApBushingCableLengthOption(), apBushing), (model.GetRCoaxSsdLpCableLengthOption(), ssdLp), (model.GetRCoaxLpAntennaCableLengthOption(), lpAntenna) })
            {
                if (cable.Item2 == null)
                    cable.Item1.Visible = false;
                else
                    Answer(cable.Item1, cable.Item2);
            }

            // Runs with no changed business objects, so the count comes only from the answers set
            // above.
            new SetInternalCountAp(Services.Wrapper(), factory.ModelInitializer).Execute(model, Enumerable.Empty<UserSelectionConfiguratorBusinessObject>());

            // 555 m over 184 m segments is just over 3 and over 134 m just over 4, so the expected
            // 4 and 5 are the segment counts rounded up; the access point count must equal the
            // segment count.
            Assert.Equal(accessPoints, model.GetRCoaxSegmentCountOption().Value);
            Assert.Equal(accessPoints, model.GetAccessPointCountOption().Value);
        }

        [Fact]
        public void WithRadiatingCable_TheClientsAntennaCountIsStillCapped()
        {
            var factory = new IwlanSystemConfiguratorFactory(Services.Wrapper());
            var model = factory.CreateRootGraph();
            // The radiating cable is switched on, so the cap is checked with it present.
            Answer(model.GetNeedRcoaxOption(), true);
            var accessPoint = model.GetDeviceOption(IwlanStructureHelper.GetAccessPointComposition(model));
            var client = model.GetDeviceOption(model.GetClientComposition());
            accessPoint.Value = "6GK5788-1FC00-0AA0";
            client.Value = "6GK5774-1FX00-0AA0";
            // Builds the interface and antenna elements of both chosen devices; GetAntennaElements
            // finds nothing until this has run.
            new SetInterfaceAndAntennaCount(Services.Wrapper(), factory.ModelInitializer, IwlanConfigurators.IwlanSystemConfigurator).Execute(model, new[] { accessPoint, client });
            // The client's two connections take one antenna of two connections.
            var antenna = IwlanStructureHelper.GetAntennaElements(model, client).First();
            IwlanStructureHelper.GetAntennaOption(model, antenna).Value = "6GK5793-8DJ00-0AA0";
            var count = model.GetDeviceOrAntennaCountOption(antenna);
            // Deliberately above the limit the next action sets, so the test sees the value pulled
            // down as well as the maximum.
            count.Value = 2;

            // Expected: the maximum becomes 1 and the count of 2 is lowered to 1.
            new SetAntennaMaxCount(Services.Wrapper(), factory.ModelInitializer).Execute(model, new[] { accessPoint, client });

            Assert.Equal(1, count.MaxValue);
            Assert.Equal(1, count.Value);
        }

        [Fact]
        public void AChosenAntennaCableLength_IsOrderedAsItsCable()
        {
            var factory = new IwlanSystemConfiguratorFactory(Services.Wrapper());
            var model = factory.CreateRootGraph();
            var client = model.GetDeviceOption(model.GetClientComposition());
            client.Value = "6GK5774-1FX00-0AA0";
            // The client's antenna elements exist only after this action has run on the chosen
            // client.
            new SetInterfaceAndAntennaCount(Services.Wrapper(), factory.ModelInitializer, IwlanConfigurators.IwlanSystemConfigurator).Execute(model, new[] { client });
            var antenna = IwlanStructureHelper.GetAntennaElements(model, client).First();
            var antennaOption = IwlanStructureHelper.GetAntennaOption(model, antenna);
            antennaOption.Value = "6GK5795-6MP00-0AA3";
            Answer(IwlanStructureHelper.GetClientAntennaCableLengthOption(model, antenna), "IwlanConfigurator.CableLength.Length02");

            // Calculates for one client and one antenna option; AccessoryList maps each order
            // number to its quantity after StartCalculation.
            var calculator = new AccessoryCalculator(model, client, antennaOption);
            calculator.StartCalculation();

            // The client's R-SMA connector and 2 m.
            Assert.Equal(1, calculator.AccessoryList["6XV1875-5CH20"]);
        }

        [Fact]
        public void EachAntennaOfAnAccessPoint_GetsTheCableLengthsOfItsOwnConnector()
        {
            var factory = new IwlanSystemConfiguratorFactory(Services.Wrapper());
            var model = factory.CreateRootGraph();
            var accessPoint = model.GetDeviceOption(IwlanStructureHelper.GetAccessPointComposition(model));
            accessPoint.Value = "6GK5788-1FC00-0AA0";
            // Two radio cards with one antenna each, as the interface and antenna count leaves them.
            var interfaces = IwlanStructureHelper.GetInterfaceList(model, accessPoint);
            // Builds the two radio card elements directly with the list helper, not through the
            // interface and antenna count action.
            UserSelectionConfiguratorListHelper.UpdateCount(model, interfaces, 2, factory.ModelInitializer);
            // Each card gets one antenna element, so the list below holds exactly two antennas, in
            // card order.
            foreach (var element in model.GetOrderedChildren(interfaces))
                UserSelectionConfiguratorListHelper.UpdateCount(model, IwlanStructureHelper.GetAntennaListOption(model, element), 1, factory.ModelInitializer);
            var antennas = IwlanStructureHelper.GetAntennaElements(model, accessPoint).ToList();
            // An N antenna on the first card and an R-SMA article on the second.
            IwlanStructureHelper.GetAntennaOption(model, antennas[0]).Value = "6GK5795-6MP00-0AA3";
            var second = IwlanStructureHelper.GetAntennaOption(model, antennas[1]);
            second.Value = "6GK5795-1TR10-0AA6";
            // The second antenna's cable option is shown, as an earlier rule would leave it,
            // before the action sets its values.
            var cable = IwlanStructureHelper.GetClientAntennaCableLengthOption(model, antennas[1]);
            cable.Visible = true;

            // Only the second antenna's option is passed as changed, so the check covers that
            // antenna's connector alone.
            new ChangeCableLengths(Services.Wrapper(), factory.ModelInitializer).Execute(model, new[] { second });

            // The second antenna must be offered the full list of cable lengths.
            Assert.Equal(IwlanConstantLists.CableLengths, cable.AvailableValues);
        }

        [Fact]
        public void ARadiatingCableAnsweredAfterTheFrequency_HidesTheMountType()
        {
            var factory = new IwlanSystemConfiguratorFactory(Services.Wrapper());
            var model = factory.CreateRootGraph();
            var needRcoax = model.GetNeedRcoaxOption();
            // Answered "no" first, so the later change to "yes" is the one the processor reacts
            // to.
            Answer(needRcoax, false);
            var client = model.GetDeviceOption(model.GetClientComposition());
            client.Value = "6GK5774-1FX00-0AA0";
            new SetInterfaceAndAntennaCount(Services.Wrapper(), factory.ModelInitializer, IwlanConfigurators.IwlanSystemConfigurator).Execute(model, new[] { client });
            var antenna = IwlanStructureHelper.GetAntennaElements(model, client).First();
            // The processor runs the rule on the changes its triggers name.
            var processor = new UserSelectionConfiguratorProcessor(new[] { new MontageTypeVisible(Services.Wrapper(), factory.ModelInitializer) }, Enumerable.Empty<IArticleAction>());
            var frequency = IwlanStructureHelper.GetAntennaFrequencyOption(model, antenna);
            frequency.Value = "IwlanConfigurator.Frequency.Frequency50";
            // Choosing the frequency while there is no radiating cable shows the mount type.
            processor.ModelChanged(model, frequency);
            var montageType = IwlanStructureHelper.GetAntennaMontageTypeOption(model, antenna);
            Assert.True(montageType.Visible);

            // Already visible from Answer, so only the value changes here.
            needRcoax.Value = true;
            processor.ModelChanged(model, needRcoax);

            // Changing the radiating cable answer after the frequency hides the mount type again.
            Assert.False(montageType.Visible);
        }
    }
}
