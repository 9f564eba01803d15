using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Program.Modules.HwConfigAccessoryImport.ViewModel;
using Cyravex.Tests.Shared;
using Cyravex.Windows.Controls.PropertyGrid;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.SelectionTool.Program.Modules.Tests
{
    /// <summary>
    /// HW Config import's accessory window: its view model holds a WPF Visibility, so a device type's choice is
    /// built here as its SetDatas builds it (the container seeded with the default), and the container that
    /// GetDatas hands to the import is read.
    /// </summary>
    public class HwConfigAccessoryImportTests
    {
        [Fact]
        public void AChosenConnectionTechnologyReachesTheSettingsOfTheImport()
        {
            var products = ProgramContainer.Create(typeof(HwConfigAccessoryImportTests).Assembly).Resolve<IProductService>();
            var settings = new PropertyGridKeyValueContainerNotificationObject
            {
                PropertyGridItems = products.GetHwConfigInformations(new DeviceType("S7_300", products.GetDeviceFamily("S7_300")))
                    .Select(PropertyGridItemNotificationObjectFactory.CreatePropertyGridItem).ToList(),
                KeyValueContainer = new KeyValueContainer<string, object> { Properties = { { "ConnectionTechnology", "ScrewContacts" } } },
            };
            var choice = new AccessoryChoiceViewModel("S7_300", settings);

            // The window's combo box sets the chosen value as the item's current value.
            var technology = (PropertyGridComboBoxItemNotificationObject)settings.PropertyGridItems.First();
            technology.CurrentValue = (string)technology.PossibleValues.Single(value => value.Key == "SpringContacts").Value;

            Assert.Equal("SpringContacts", choice.Settings.KeyValueContainer.Properties["ConnectionTechnology"]);
        }
    }
}
