/*
 * Breadcrumb entry showing fixed localized text. LocalizedText is looked up from the stored id on
 * every read, so raising its change notification on a culture change or Refresh makes bindings
 * fetch the text in the current language.
 */
using Cyravex.Text;

namespace Cyravex.SelectionTool.Program.Navigation.PortalView.ViewModels.Details.BreadCrumbs
{
    public class SimpleTextViewModel : BreadCrumbBaseViewModel
    {
        private readonly string _textId;
        private readonly ITextProvider<string> _textProvider;

        public SimpleTextViewModel(string textId, ITextProvider<string> textProvider)
        {
            _textId = textId;
            _textProvider = textProvider;
        }

        public string LocalizedText => _textProvider.GetText(_textId);

        protected internal override void OnCultureChanged()
        {
            RaisePropertyChanged(() => LocalizedText);
        }

        public override void Refresh()
        {
            base.Refresh();

            RaisePropertyChanged(() => LocalizedText);
        }
    }
}
