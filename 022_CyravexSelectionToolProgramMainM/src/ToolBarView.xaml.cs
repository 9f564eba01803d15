using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.Prism.SelectionTool.Commands;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.MailInfo;
using Cyravex.ServiceLocation;
using Cyravex.State;
using Cyravex.Windows.Controls.Button;
using Cyravex.Windows.Prism;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Program.MainMenuBar.ViewModel;

namespace Cyravex.SelectionTool.Program.MainMenuBar
{
    public partial class ToolBarView : UserControl
    {
        /// <summary>
        /// initializes a new instance of the <see cref="ToolBarView"/> class.
        /// </summary>
        public ToolBarView()
        {
            // Builds the named elements declared in the XAML; any code that reaches them must run
            // after this call.
            InitializeComponent();
            // MainMenuBarViewModel is internal to this part, so its view creates it; the menu binds
            // MenuBarArea, the tool bar ToolBarArea.
            DataContext = new MainMenuBarViewModel();
            // File > Send mail saves the project and attaches its file (no XAML constructor arguments).
            ((SendMailViewerCommand)Resources["SendMail"]).SendMailInfo = new SendMailInfo("MB.PM.SendMail", AttachmentTypes.SimaticSelectionToolFile,
                "SendMailViewer.Project.Message.Subject", "SendMailViewer.Project.Message.Body");
        }

        /// <summary>
        /// The menu's commands raise no CanExecuteChanged of their own (undo, export, paste... follow the solution),
        /// so each opening submenu asks them again.
        /// </summary>
        private void OnSubmenuOpened(object sender, RoutedEventArgs e)
        {
            foreach (var command in Resources.Values.OfType<BaseCommand>())
            {
                command.RaiseCanExecuteChanged();
            }
        }
    }
}
