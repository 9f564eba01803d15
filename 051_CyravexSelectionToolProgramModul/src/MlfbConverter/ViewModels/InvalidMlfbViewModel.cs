using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Program.Modules.MlfbConverter.ViewModels
{
    /// <summary>
    /// One invalid order number with the numbers offered in its place: the substitute the product
    /// status names, else every known number that shares its longest prefix. The first one is
    /// chosen; NoReplacement keeps none, so the articles of the number are removed.
    /// </summary>
    public class InvalidMlfbViewModel : ViewModelBase
    {
        private bool _noReplacement;
        private string _selectedMlfb;

        public InvalidMlfbViewModel(ProductStatus productStatus, IEnumerable<string> allMlfbs)
        {
            InvalidMlfb = productStatus.OriginalMlfb;
            Status = productStatus.Flag;
            PossibleMlfbs = string.IsNullOrEmpty(productStatus.SubstituteMlfb)
                ? MlfbHelper.GetPossibleMlfbs(InvalidMlfb, allMlfbs).Select(status => status.SubstituteMlfb).ToList()
                : new List<string> { productStatus.SubstituteMlfb };
            _selectedMlfb = PossibleMlfbs.FirstOrDefault();
        }

        public string InvalidMlfb { get; private set; }

        public string Status { get; private set; }

        public IList<string> PossibleMlfbs { get; private set; }

        public string SelectedMlfb
        {
            get { return _selectedMlfb; }
            set
            {
                _selectedMlfb = value;
                RaisePropertyChanged(() => SelectedMlfb);
            }
        }

        public bool NoReplacement
        {
            get { return _noReplacement; }
            set
            {
                _noReplacement = value;
                RaisePropertyChanged(() => NoReplacement);
            }
        }

        /// <summary>
        /// The number that replaces the invalid one; null when none is kept.
        /// </summary>
        public string Replacement
        {
            get { return NoReplacement ? null : SelectedMlfb; }
        }
    }
}
