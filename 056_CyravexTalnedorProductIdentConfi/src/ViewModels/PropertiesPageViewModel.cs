/*
 * Page model for the RFID properties step. Each option property is linked by its attribute to the
 * core option of that name. The page also exposes a placeholder page for transponder and reader,
 * which is raised as changed after every option change so bound views re-read it.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;

namespace Cyravex.Talnedor.Product.IdentConfigurator.ViewModels
{
    public class PropertiesPageViewModel : IdentPageViewModel
    {
        public PropertiesPageViewModel(IUserSelectionConfiguratorCore core) : base(core, core.GetPage("PropertiesPage"),"RfidConfigurator", "/Tst.Product.IdentConfigurator;component/Views/Icons/")
        {
            // Created once here and exposed through a getter-only property, so the same
            // placeholder instance is used for the page's whole lifetime.
            TransponderAndReaderPage = new EmptyPageViewModel(Core, "TransponderAndReaderPage");
        }

        [UserSelectionBoolOption("ExplosionZone")]
        public YesNoOptionViewModel ExplosionZoneOption { get; set; }

        [UserSelectionBoolOption("MultitagMode")]
        public YesNoOptionViewModel MultitagModeOption { get; set; }

        [UserSelectionIntegerOption("ReadDistance", NumberOptionDisplayTypes.Search)]
        public NumberOptionViewModel ReadDistanceOption { get; set; }

        [UserSelectionTextOption("System", OptionStringDisplayTypes.Search, false)]
        public TextOptionViewModel SystemOption { get; set; }

        public EmptyPageViewModel TransponderAndReaderPage { get; }

        [UserSelectionIntegerOption("TransponderMemory", NumberOptionDisplayTypes.Search)]
        public NumberOptionViewModel TransponderMemoryOption { get; set; }

        [UserSelectionTextOption("TransponderSize", OptionStringDisplayTypes.Search, false)]
        public TextOptionViewModel TransponderSizeOption { get; set; }

        [UserSelectionTextOption("TransponderTemperature", OptionStringDisplayTypes.Search, false)]
        public TextOptionViewModel TransponderTemperatureOption { get; set; }

        /// <summary>
        /// The base handling runs first; only then is the change of TransponderAndReaderPage
        /// raised, for any option that changed.
        /// </summary>
        protected override void OnOptionChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnOptionChanged(sender, e);

            RaisePropertyChanged(() => TransponderAndReaderPage);
        }
    }
}
