/*
 * Runs the Telecontrol configurator the way its module core would, through a
 * UserSelectionConfiguratorProcessor built from the factory's triggered and article actions. Load
 * builds a fresh model, loads the device's saved choice and runs every triggered action once.
 * Choose sets or clears one option and lets the processor react to just that change. The tests
 * walk through controller, protocol, network type, TIM and teleservice choices, checking which
 * values are offered, kept or dropped and that a choice survives a save and reload.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Core;
using Xunit;
using Structure = Cyravex.Talnedor.Product.TelecontrolConfigurator.Helpers.TelecontrolConfiguratorStructureHelper;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Tests
{
    /// <summary>
    /// The configurator as the module's core runs it: the model of the factory, the saved choice of
    /// the selected device loaded, all triggered actions run, then those of each changed option.
    /// Waiting for 054's AppSettings (program texts, and the mall service the core needs): the core
    /// itself and the result calculation (its root project name is a program text), which creates
    /// the controllers with their TIM modules; and the program's user selection service, which saves
    /// through the solution component (a WPF dialog service).
    /// </summary>
    public class TelecontrolConfiguratorTests
    {
        /// <summary>
        /// The protocol value several tests choose, a text key of the configurator.
        /// </summary>
        private const string St7 = "TelecontrolConfigurator.Protocol.St7";
        /// <summary>
        /// xUnit builds a new instance for each test, so these initializers give every test its own
        /// factory and its own device in a new project.
        /// </summary>
        private readonly TelecontrolConfiguratorFactory _factory = new TelecontrolConfiguratorFactory(Services.Wrapper());
        private readonly Device _device = Services.NewDevice("Telecontrol");
        private readonly UserSelectionConfiguratorProcessor _processor;

        public TelecontrolConfiguratorTests()
        {
            // A field initializer cannot read another instance field such as _factory, so the
            // processor is built here.
            _processor = new UserSelectionConfiguratorProcessor(_factory.TriggeredActions, _factory.ArticleActions);
        }

        /// <summary>
        /// A new manager on every call, over the shared graph and product service; what is saved
        /// lives on the device.
        /// </summary>
        private IUserSelectionPersistenceManager Persistence() => UserSelectionPersistenceManager.CreateManagerWithPersistence(Services.Get<ILogger>(), _device,
            new LocalGraphUserSelectionService(Services.Get<ISolutionGraph>(), Services.Get<IProductService>(), _device));

        private IGraph Load()
        {
            var model = _factory.CreateRootGraph();
            // Load must succeed even for a device with no saved choice yet, since every test
            // starts here.
            Assert.True(Persistence().Load(model, _factory));
            // ExecuteAll runs every triggered action once, so visibility and offered values match
            // the loaded values before any change.
            _processor.ExecuteAll(model);
            return model;
        }

        private void Choose(IGraph model, UserSelectionConfiguratorOptionalString option, string value)
        {
            // A null value clears the option instead of setting it to null.
            if (value == null)
                option.ClearValue();
            else
                option.Value = value;
            // ModelChanged runs only the actions that this option triggers.
            _processor.ModelChanged(model, option);
        }

        [Fact]
        public void AnS7300OverWlanWithAnSt7Tim_IsSaved_AndLoadedAgain()
        {
            var model = Load();
            // A fresh device starts with no controller and a hidden protocol.
            Assert.False(Structure.GetControllerOption(model).HasValue);
            Assert.False(Structure.GetProtocolOption(model).Visible);

            Choose(model, Structure.GetControllerOption(model), "S7_300");
            // Choosing S7_300 offers three protocols in this order.
            Assert.Equal(new[] { "TelecontrolConfigurator.Protocol.Dnp3", St7, "TelecontrolConfigurator.Protocol.St7Msc" }, Structure.GetProtocolOption(model).AvailableValues);
            Choose(model, Structure.GetProtocolOption(model), St7);
            Choose(model, Structure.GetNetworkTypeOption(model, "NetworkType"), "TelecontrolConfigurator.NetworkType.Wlan");
            var tim = Structure.GetTimOption(model);
            Assert.True(tim.Visible);
            // With St7 over WLAN, the TIM option appears and offers three modules.
            Assert.Equal(new[] { "6NH7800-3BA00", "6NH7800-3CA00", "6NH7800-4BA00" }, tim.AvailableValues);
            Choose(model, tim, "6NH7800-4BA00");
            Assert.Empty(_processor.GetArticles(model));
            Persistence().Save(model, _processor.GetArticles(model));

            var loaded = Load();
            // The loaded model shows the saved values, and the ExecuteAll in Load makes the TIM
            // option visible again.
            Assert.Equal("S7_300", Structure.GetControllerOption(loaded).Value);
            Assert.Equal("TelecontrolConfigurator.NetworkType.Wlan", Structure.GetNetworkTypeOption(loaded, "NetworkType").Value);
            Assert.Equal("6NH7800-4BA00", Structure.GetTimOption(loaded).Value);
            Assert.True(Structure.GetTimOption(loaded).Visible);
        }

        [Fact]
        public void AnotherControllerWithTheSameProtocolAndNetworkType_DropsTheTimsOfTheS7300()
        {
            var model = Load();
            Choose(model, Structure.GetControllerOption(model), "S7_300");
            Choose(model, Structure.GetProtocolOption(model), St7);
            Choose(model, Structure.GetNetworkTypeOption(model, "NetworkType"), "TelecontrolConfigurator.NetworkType.Wlan");
            Choose(model, Structure.GetTimOption(model), "6NH7800-4BA00");

            // The S7-400 keeps the protocol and the network type but has no TIM table.
            Choose(model, Structure.GetControllerOption(model), "S7_400");
            Assert.Equal("TelecontrolConfigurator.NetworkType.Wlan", Structure.GetNetworkTypeOption(model, "NetworkType").Value);
            // The protocol and the network type stay, but the TIM offer is emptied and the chosen
            // TIM is cleared.
            Assert.Empty(Structure.GetTimOption(model).AvailableValues);
            Assert.False(Structure.GetTimOption(model).HasValue);
        }

        [Fact]
        public void AnS7400WithSt7IsRedundant_AnotherProtocolIsNot_AndAnS71200St7LinkGetsATeleservice()
        {
            var model = Load();
            Choose(model, Structure.GetControllerOption(model), "S7_400");
            Choose(model, Structure.GetProtocolOption(model), St7);
            // St7 on an S7_400 turns Redundant on by itself and offers redundant network types;
            // Dnp3 turns it off and empties that offer.
            Assert.True(Structure.GetRedundantOption(model).Value);
            Assert.NotEmpty(Structure.GetNetworkTypeOption(model, "RedundantNetworkType").AvailableValues);
            Choose(model, Structure.GetProtocolOption(model), "TelecontrolConfigurator.Protocol.Dnp3");
            Assert.False(Structure.GetRedundantOption(model).Value);
            Assert.Empty(Structure.GetNetworkTypeOption(model, "RedundantNetworkType").AvailableValues);

            Choose(model, Structure.GetControllerOption(model), "S7_1200");
            Choose(model, Structure.GetProtocolOption(model), St7);
            Assert.True(Structure.GetRedundantOption(model).Visible);
            // Redundant is not an optional string, so Choose cannot take it; it is set directly
            // and the processor is told of the change.
            Structure.GetRedundantOption(model).Value = true;
            _processor.ModelChanged(model, Structure.GetRedundantOption(model));
            Choose(model, Structure.GetNetworkTypeOption(model, "RedundantNetworkType"), "TelecontrolConfigurator.NetworkType.TelephoneNetwork");
            // S7_1200 with St7, made redundant over the telephone network, offers two teleservice
            // articles.
            Assert.True(Structure.GetTeleserviceOption(model).Visible);
            Assert.Equal(new[] { "6ES7972-0MD00-0XA0", "6ES7972-0MM00-0XA0" }, Structure.GetTeleserviceOption(model).AvailableValues);

            // Without a controller nothing further is offered.
            Choose(model, Structure.GetControllerOption(model), null);
            Assert.False(Structure.GetProtocolOption(model).Visible);
            Assert.False(Structure.GetTimOption(model).Visible);
            // A list named Other, added to the System page, is unknown to the factory, so resizing
            // it throws the configurator's exception.
            var other = UserSelectionConfiguratorCompositionHelper.AddList(model, "Other", Structure.GetPage(model, "System"), _factory);
            Assert.Throws<TelecontrolConfiguratorException>(() => UserSelectionConfiguratorListHelper.UpdateCount(model, other, 1, _factory));
        }
    }
}
