/*
 * Code-behind of the recommendation popup; InitializeComponent loads its XAML-defined content.
 */
using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Recommendation.Views
{
  public partial class RecommendationPopup : PopupControl
  {
    public RecommendationPopup()
    {
      InitializeComponent();
    }
  }
}
