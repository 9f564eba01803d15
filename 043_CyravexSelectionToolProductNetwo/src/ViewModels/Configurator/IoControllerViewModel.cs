using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.Configurator
{
    /// <summary>
    /// One entry of an IO controller choice; the entry without a device stands for "no IO
    /// controller".
    /// </summary>
    public class IoControllerViewModel : ViewModelBase
    {
        private const string NoIoControllerTextId = "NetworkViewer.Properties.NoIoController";

        private readonly ITextAppComponent _localeText;

        public IoControllerViewModel(ITextAppComponent localeText, Device device)
        {
            _localeText = localeText;
            Device = device;
        }

        public Device Device { get; private set; }

        public string Name
        {
            get { return null == Device ? _localeText.GetText(NoIoControllerTextId) : Device.Name; }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
