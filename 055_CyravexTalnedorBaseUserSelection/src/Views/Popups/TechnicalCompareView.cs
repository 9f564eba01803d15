using System.Windows.Data;
using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Views.Popups
{
    /// <summary>
    /// Popup showing the compare area of a TechnicalCompareViewModel.
    /// </summary>
    public class TechnicalCompareView : PopupControl
    {
        public TechnicalCompareView()
        {
            SetBinding(ContentProperty, new Binding("CompareArea"));
        }
    }
}
