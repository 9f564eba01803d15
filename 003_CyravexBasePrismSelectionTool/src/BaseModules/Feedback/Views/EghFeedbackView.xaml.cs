using System.Windows.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Feedback.Views
{
  /// <summary>
  /// Interaction logic for the edition specific feedback view.
  /// </summary>
  public partial class EghFeedbackView : UserControl
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="EghFeedbackView"/> class.
    /// </summary>
    public EghFeedbackView()
    {
      // Loads the XAML content; named elements exist only after this call.
      InitializeComponent();
    }
  }
}
