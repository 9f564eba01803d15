using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.Modules.Feedback.View
{
    /// <summary>
    /// The feedback module (FeedbackViewModel or EghFeedbackViewModel): its presenter.
    /// </summary>
    public partial class FeedbackView : UserControl
    {
        public FeedbackView()
        {
            InitializeComponent();
        }
    }
}
