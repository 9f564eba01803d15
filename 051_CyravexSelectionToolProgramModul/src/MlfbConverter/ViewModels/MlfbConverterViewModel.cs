using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Messaging;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.SelectionTool.Program.Modules.MlfbConverter.ViewModels
{
    /// <summary>
    /// Lists the invalid order numbers of a graph with their replacements and answers with a
    /// ConvertMlfbsResultTechMessage: Accept sends each invalid number with its replacement (null
    /// for none), Cancel and Close send null, which the receivers take as an abort.
    /// </summary>
    public class MlfbConverterViewModel : BasePopupViewModel
    {
        public const string ApplicationModuleName = "MlfbConverter";

        private readonly IMessenger _messenger;

        public MlfbConverterViewModel(IMessenger messenger)
        {
            _messenger = messenger;
            InvalidMlfbs = new ObservableCollection<InvalidMlfbViewModel>();
        }

        public string Header
        {
            get { return "MlfbConverter.Header"; }
        }

        public ObservableCollection<InvalidMlfbViewModel> InvalidMlfbs { get; private set; }

        /// <summary>
        /// Lists the invalid order numbers (MlfbHelper.GetInvalidMlfbs of the graph handed in), each
        /// with the numbers of the catalogue offered in its place. With none there is nothing to
        /// ask: the empty relations are sent at once and false returned.
        /// </summary>
        public bool Refresh(IEnumerable<ProductStatus> invalidMlfbs, IEnumerable<string> allMlfbs)
        {
            InvalidMlfbs.Clear();
            foreach (ProductStatus productStatus in invalidMlfbs)
                InvalidMlfbs.Add(new InvalidMlfbViewModel(productStatus, allMlfbs));

            if (InvalidMlfbs.Any())
                return true;

            _messenger.Publish(new ConvertMlfbsResultTechMessage(this, GetRelations()));
            return false;
        }

        public Dictionary<string, object> GetRelations()
        {
            return InvalidMlfbs.ToDictionary(item => item.InvalidMlfb, item => (object)item.Replacement);
        }

        protected override void OnAcceptCommandExecute()
        {
            _messenger.Publish(new ConvertMlfbsResultTechMessage(this, GetRelations()));
            ClosePopup(PopupCloseStates.Accept);
        }

        protected override void OnCancelCommandExecute()
        {
            _messenger.Publish(new ConvertMlfbsResultTechMessage(this, null));
            ClosePopup(PopupCloseStates.Cancel);
        }

        protected override void OnCloseCommandExecute()
        {
            _messenger.Publish(new ConvertMlfbsResultTechMessage(this, null));
            ClosePopup(PopupCloseStates.Close);
        }

        public override void Reset()
        {
            InvalidMlfbs.Clear();
            base.Reset();
        }
    }
}
