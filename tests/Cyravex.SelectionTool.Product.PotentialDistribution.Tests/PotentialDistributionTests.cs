/*
 * Tests the potential distribution print provider and model on devices built in Env's shared graph
 * with the shipped product data. CreateS71500 builds an S7_1500 device in a new project with its
 * central rack and slots through S71500Helper. It then plugs the given articles in slot position
 * order, starting at the third slot. The tests check which objects CanPrint accepts, the default
 * slider zoom each device type gets, and which property changes the model raises.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.Controller.S71500;
using Cyravex.Business.SelectionTool.Specific.Controller.S7300;
using Cyravex.SelectionTool.Product.PotentialDistribution.Model;
using Cyravex.SelectionTool.Product.PotentialDistribution.Printing;
using Xunit;

namespace Cyravex.SelectionTool.Product.PotentialDistribution.Tests
{
    /// <summary>
    /// The potential distribution of a device's modules. The print data waits: its caption is a
    /// program text (LocaleTextService, which waits for 054's AppSettings through the editions
    /// service) and each slot's picture is a WPF image export.
    /// </summary>
    public class PotentialDistributionTests
    {
        /// <summary>
        /// Both come from Env's container, so every test adds its projects to the same graph and
        /// solution.
        /// </summary>
        private readonly ISolutionGraph _graph = Env.Get<ISolutionGraph>();
        private readonly IProductService _products = Env.Get<IProductService>();

        /// <summary>An S7-1500 on its mounting rail as its device factory builds it, the CPU and a module plugged.</summary>
        private Device CreateS71500(params string[] modules)
        {
            var device = _graph.CreateDevice(Env.NewProject("Line"), "PLC_1", "S7_1500");
            var rack = S71500Helper.CreateRack(_graph, device);
            rack.RackType = "Central";
            S71500Helper.CreateSlots(_products, _graph, rack);
            // The first two slots by position are skipped. More articles than remaining slots
            // would fail on the slots[i] index.
            var slots = _graph.GetSlots(rack).OrderBy(slot => slot.SlotPositionInRack).Skip(2).ToList();
            for (var i = 0; i < modules.Length; i++)
            {
                _graph.CreateModule(slots[i], modules[i]);
            }
            return device;
        }

        [Fact]
        public void ADeviceWithModulesInItsRack_IsPrinted_AndItsChartOpensAtTheScaleOfItsType()
        {
            var device = CreateS71500("6ES7511-1AK02-0AB0", "6ES7521-1BH00-0AB0");
            Assert.True(new PotentialDistributionPrintProvider().CanPrint(device));

            var model = new PotentialDistributionModel();
            // An S7_1500 device opens at a zoom of 2.5.
            model.SetDefaultSliderZoom(device);
            Assert.Equal(2.5, model.SliderZoomValue);
        }

        [Fact]
        public void NothingToPrint_WithoutADevice_WithoutPluggedModules_OrWithoutTheModule()
        {
            var provider = new PotentialDistributionPrintProvider();
            Assert.False(provider.CanPrint(Env.NewProject("Not a device")));
            // A device without plugged modules has nothing to print.
            Assert.False(provider.CanPrint(CreateS71500()));
            // GetPrintData accepts any object; a plain string gets null back.
            Assert.Null(provider.GetPrintData("not a device"));

            // The S7-300 lists no potential distribution among its modules.
            var station = _graph.CreateDevice(Env.NewProject("Old"), "Station", "S7_300");
            var rack = S7300Helper.CreateRacks(_graph, station).Single();
            S7300Helper.CreateSlots(_products, _graph, rack);
            // The module goes into the first slot by position.
            _graph.CreateModule(_graph.GetSlots(rack).OrderBy(slot => slot.SlotPositionInRack).First(), "6ES7314-1AG14-0AB0");
            Assert.False(provider.CanPrint(station));
        }

        [Fact]
        public void TheZoomFallsBackToOne_AndACultureChangeIsAnnounced()
        {
            var model = new PotentialDistributionModel();
            var changes = new List<string>();
            model.PropertyChanged += (sender, e) => changes.Add(e.PropertyName);

            // An S7_300 device and a null device both fall back to 1.0.
            model.SetDefaultSliderZoom(_graph.CreateDevice(Env.NewProject("Old"), "Station", "S7_300"));
            Assert.Equal(1.0, model.SliderZoomValue);
            model.SliderZoomValue = 3;
            model.SetDefaultSliderZoom(null);
            Assert.Equal(1.0, model.SliderZoomValue);
            // Three changes to the zoom produce exactly one notice, so not every change of the
            // value is announced.
            Assert.Equal(new[] { nameof(PotentialDistributionModel.SliderZoomValue) }, changes);

            var locale = Env.Get<ILocaleAppComponent>();
            var culture = locale.CurrentCulture;
            // Switches to whichever of "de" and "en" isn't current, so the culture really changes,
            // then restores it because the locale component is shared by all tests.
            locale.CurrentCulture = new CultureInfo(culture.Name == "de" ? "en" : "de");
            locale.CurrentCulture = culture;
            // changes[0] is the zoom notice, so changes[2] is the second notice raised by the
            // culture switches.
            Assert.Equal(PotentialDistributionModel.LocaleTextTextChanged, changes[2]);
        }
    }
}
