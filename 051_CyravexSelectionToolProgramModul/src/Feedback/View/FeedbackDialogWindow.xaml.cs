using System.Windows;

namespace Cyravex.SelectionTool.Program.Modules.Feedback.View
{
    /// <summary>
    /// The feedback dialog (FeedbackViewModel or EghFeedbackViewModel): the feedback presenter of the edition.
    /// </summary>
    public partial class FeedbackDialogWindow : Window
    {
        public FeedbackDialogWindow()
        {
            InitializeComponent();
        }
    }
}
