using System.Windows.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Feedback.Views
{
  /// <summary>
  /// Interaction logic for the standard feedback view.
  /// </summary>
  public partial class FeedbackView : UserControl
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="FeedbackView"/> class.
    /// </summary>
    public FeedbackView()
    {
      // Loads the XAML content; named elements exist only after this call.
      InitializeComponent();
    }
  }
}
